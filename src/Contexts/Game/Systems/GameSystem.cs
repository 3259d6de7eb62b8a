using System.Collections.Generic;
using Contexts.Game.Components;
using DarkTonic.MasterAudio;
using Data;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Services.Data;
using Services.GameCore;
using Types;
using UniRx;
using UnityEngine;

namespace Contexts.Game.Systems
{
    /// <summary>
    /// The rules of the level being played: likes, stars, characters served, the timer, the combo
    /// and its bonus likes, orders used, characters left, the game state and the boosters applied.
    /// The reactive values exist from the start, because the HUD and the pre-level boosters use them
    /// before Init; Init resets them for the level and runs the applied boosters' effects again.
    /// </summary>
    public class GameSystem : IDisposableService
    {
        [StaticInject] private static IGameInstance _gameInstance;
        [StaticInject] private static ILevelDataProvider _levelDataProvider;
        [StaticInject] private static IMapDataProvider _mapDataProvider;
        [StaticInject] private static IBoostersDataProvider _boostersDataProvider;

        private readonly List<LevelBoosterBase> _appliedBoosters = new List<LevelBoosterBase>();
        private CompositeDisposable _disposable;
        private float _comboTime;
        private int _comboBonus;

        public ReactiveProperty<int> _Likes { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> _Stars { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> _CharactersOrderSuccess { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<float> _Timer { get; } = new ReactiveProperty<float>();
        public ReactiveProperty<int> _TargetCharacters { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> _CharactersCreated { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> _TargetCharacterOrderUsed { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> _CharacterOrderUsed { get; } = new ReactiveProperty<int>();
        /// <summary>
        /// The share of the combo window left, from 1 at a serve down to 0.
        /// </summary>
        public ReactiveProperty<float> _ComboTimer { get; } = new ReactiveProperty<float>();
        public ReactiveProperty<int> _ComboPoints { get; } = new ReactiveProperty<int>();

        public int Likes => _Likes.Value;
        public int Stars => _Stars.Value;
        public int CharactersOrderSuccess => _CharactersOrderSuccess.Value;
        /// <summary>
        /// Seconds left on a Time level.
        /// </summary>
        public float Timer => _Timer.Value;
        public float ComboTimer => _ComboTimer.Value;
        public int ComboPoints => _ComboPoints.Value;

        /// <summary>
        /// Successful uses per order id.
        /// </summary>
        public Dictionary<string, int> OrdersUsed { get; } = new Dictionary<string, int>();

        public GameState GameState { get; set; }
        public bool StopTimer { get; set; }
        /// <summary>
        /// Whether the level was already completed when it started, so the replay rewards apply.
        /// </summary>
        public bool IsReplayLevel { get; private set; }
        /// <summary>
        /// A booster was applied on the lose screen this game; the screen offers no other.
        /// </summary>
        public bool LoseBoosterApplied { get; private set; }
        public IEnumerable<LevelBoosterBase> AppliedBoosters => _appliedBoosters;

        public List<PawnDefaultData> PawnSkinList { get; set; }
        public int PawnSkinIndex { get; set; }
        public int PawnEquipIndex { get; set; }

        public void Awake()
        {
            _disposable = new CompositeDisposable();
            MessageRouter.Subscribe<CharacterStateChangedMessage>(CharacterStateChangedHandler).AddTo(_disposable);
            MessageRouter.Subscribe<CharacterUsedOrderMessage>(CharacterUsedOrderHandler).AddTo(_disposable);
        }

        public void Destroy()
        {
        }

        public void Reset()
        {
            _disposable?.Dispose();
        }

        public void Init()
        {
            var parameters = _levelDataProvider.GetLevelParameters();
            var condition = parameters.Condition;

            IsReplayLevel = _mapDataProvider.IsLevelCompleted(_gameInstance.CurrentSegment, _gameInstance.CurrentLevel);
            GameState = GameState.Play;
            StopTimer = false;
            OrdersUsed.Clear();
            _Likes.Value = 0;
            _Stars.Value = 0;
            _CharactersOrderSuccess.Value = 0;
            _CharactersCreated.Value = 0;
            _CharacterOrderUsed.Value = 0;
            _Timer.Value = condition.Type == LevelConditionType.Time ? condition.Count : 0;
            _TargetCharacters.Value = condition.Type == LevelConditionType.Characters ? condition.Count : 0;
            _TargetCharacterOrderUsed.Value = condition.Type == LevelConditionType.OrderUsed ? condition.Count : 0;
            ResetCombo();

            // Boosters chosen before the level were applied before these values were set.
            foreach (var booster in _appliedBoosters)
                booster.Execute();
        }

        public void Update()
        {
            if (GameState != GameState.Play)
                return;

            if (!StopTimer && Timer > 0)
                _Timer.Value = Mathf.Max(0f, Timer - Time.deltaTime);

            if (ComboPoints > 0)
            {
                _comboTime -= Time.deltaTime;
                if (_comboTime <= 0)
                    ResetCombo();
                else
                    _ComboTimer.Value = _comboTime / Consts.Game.Common.ComboTime;
            }
        }

        public int GetCharactersLeft()
        {
            return _TargetCharacters.Value - _CharactersCreated.Value;
        }

        public int GetOrderUsedLeft()
        {
            return _TargetCharacterOrderUsed.Value - _CharacterOrderUsed.Value;
        }

        /// <summary>
        /// Applies the booster's effect for the rest of the level; isLoseBooster marks one used on
        /// the lose screen. The booster is bought and taken from stock where it is chosen.
        /// </summary>
        public void ApplyBooster(string id, bool isLoseBooster = true)
        {
            var booster = CreateBooster(id);
            booster.Id = id;
            booster.Config = _boostersDataProvider.GetBoosterConfig(id);
            _appliedBoosters.Add(booster);
            booster.Apply();

            if (isLoseBooster)
                LoseBoosterApplied = true;
        }

        /// <summary>
        /// Ends the applied boosters and the choice of boosters for the level; nothing is left to
        /// end on a second call.
        /// </summary>
        public void DisposeBoosters()
        {
            var boosters = new List<LevelBoosterBase>(_appliedBoosters);
            _appliedBoosters.Clear();
            foreach (var booster in boosters)
                booster.Dispose();

            _boostersDataProvider.ClearUsedBoosters();
        }

        private static LevelBoosterBase CreateBooster(string id)
        {
            switch (id)
            {
                case Consts.Boosters.ExtraLikes: return new LevelBooster_ExtraLikes();
                case Consts.Boosters.ExtraTime: return new LevelBooster_ExtraTime();
                case Consts.Boosters.ExtraClients: return new LevelBooster_ExtraClients();
                default: throw new System.ArgumentOutOfRangeException(nameof(id), id, null);
            }
        }

        private void CharacterStateChangedHandler(CharacterStateChangedMessage msg)
        {
            switch (msg.State)
            {
                // Only characters on a path go through Idle, so the fake spawn is not counted.
                case CharacterState.Idle:
                    _CharactersCreated.Value++;
                    break;

                case CharacterState.CompleteOrder:
                    if (msg.Character.IsOrderSuccess)
                        CharacterServed(msg.Character);
                    break;
            }
        }

        private void CharacterServed(Character character)
        {
            _Likes.Value += GameUtility.GetCharacterLikes(character.Progress) + character.ExtraLikes;
            _Stars.Value += GameUtility.GetCharacterStars(character.Progress);
            _CharactersOrderSuccess.Value++;

            // Each serve within the combo window of the one before adds a point; combos of 3 to 5
            // pay bonus likes.
            _comboTime = Consts.Game.Common.ComboTime;
            _ComboTimer.Value = 1f;
            _ComboPoints.Value = Mathf.Min(ComboPoints + 1, Consts.Game.Common.MaxComboPoints);

            var (number, likes) = GameUtility.GetBonusLikes(ComboPoints);
            if (number > 0)
            {
                var bonus = number * likes;
                _comboBonus += bonus;
                _Likes.Value += bonus;
                MasterAudio.PlaySound(Consts.Sounds.Bonus);
                MessageRouter.Publish(new BonusLikesMessage { DeltaCount = bonus, TotalCount = _comboBonus });
            }
        }

        private void CharacterUsedOrderHandler(CharacterUsedOrderMessage msg)
        {
            OrdersUsed.TryGetValue(msg.OrderId, out var used);
            OrdersUsed[msg.OrderId] = used + 1;
            _CharacterOrderUsed.Value++;
        }

        private void ResetCombo()
        {
            _comboTime = 0;
            _comboBonus = 0;
            _ComboTimer.Value = 0;
            _ComboPoints.Value = 0;
        }
    }
}
