/*
 * Spawns, tracks and removes the customer characters. Awake subscribes to state-change messages
 * and copies the level's spawn settings into public properties that can be overridden. Init loads
 * the prefabs, works out how many characters fit from the waypoints and the level cap, and spawns
 * a throwaway character. After StartCharacters and while not paused, Update counts down a timer
 * and releases characters in bunches, either scripted by the level's sequence or random within
 * CreateCharacters. Each character takes a free path and gets its orders from
 * CharacterOrdersSystem. Orders go to the lowest-Progress character first, and characters return
 * to the pool on reaching Complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Contexts.Game.Components;
using Contexts.Game.Components.Pawn;
using Data;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Lean.Pool;
using Services.Data;
using Types;
using UniRx;
using UnityEngine;
using Utilities;

namespace Contexts.Game.Systems
{
    public class CharactersSystem : IDisposableService
    {
        [StaticInject]
        private static IDataService _dataService;

        [StaticInject]
        private static ILevelDataProvider _levelDataProvider;

        [StaticInject]
        private static GameSystem _gameSystem;

        [StaticInject]
        private static CharactersNavigationSystem _charactersNavigationSystem;

        [StaticInject]
        private static CharacterOrdersSystem _characterOrdersSystem;

        private Character _characterPrefab;

        private PawnView[] _pawnsPrefabs;

        private Transform _container;

        /// <summary>
        /// Seconds until the next spawn attempt; it starts at the configured first wait.
        /// </summary>
        private float _timer;

        /// <summary>
        /// Identity index for the next spawned character; because of the throwaway spawn, the first
        /// real character gets 0.
        /// </summary>
        private int _characterIndex;

        private LevelParametersData _levelParameters;

        private CompositeDisposable _disposable;

        private int _maxCharactersOnScene;

        private bool _charactersLimited;

        /// <summary>
        /// Counts spawn rounds and indexes the level's bunch sequence.
        /// </summary>
        private int _characterBunchCreatedIndex;

        public bool IsStarted { get; private set; }
        public bool IsPaused { get; private set; }
        public List<Character> Characters { get; private set; }

        public bool DisableCharactersProgress { get; set; }
        public bool DisableCharactersLeaving { get; set; }
        public Range<int> CreateCharacters { get; set; }
        public Range<float> IntervalCharacters { get; set; }


        // ---------------------------------------------------------------------


        public void Awake()
        {
            Characters = new List<Character>();
            _timer = Consts.Game.Character.FirstWait;
            _disposable = new CompositeDisposable();
            // The subscription is held in _disposable, which Reset disposes; until Awake runs,
            // Complete messages do not remove characters.
            MessageRouter.Subscribe<CharacterStateChangedMessage>(CharacterStateChangedHandler).AddTo(_disposable);

            _levelParameters = _levelDataProvider.GetLevelParameters();

            // The spawn settings are copied so other code can change spawn behaviour at runtime
            // without touching the level data.
            DisableCharactersProgress = _levelParameters.DisableCharactersProgress;
            DisableCharactersLeaving = _levelParameters.DisableCharactersLeaving;
            CreateCharacters = _levelParameters.CreateCharacters;
            IntervalCharacters = _levelParameters.IntervalCharacters;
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
            _characterPrefab = Resources.Load<Character>("Game/Characters/Character");
            _pawnsPrefabs = Resources.LoadAll<PawnView>("Game/Characters/Figures");

            global::Components.Identity containerIdentity = Managers.IdentityManager.GetIdentity("Layer", "Characters");
            _container = containerIdentity.transform;

            int charactersMaxCount = _levelParameters.MaxCharactersOnScene;
            string pathId = GetPathId(charactersMaxCount);
            int navigationMaxCount = _charactersNavigationSystem.GetPaths(pathId).Count;
            // A non-positive level cap adds no limit beyond the available paths.
            int additionalLimitation = charactersMaxCount > 0 ? charactersMaxCount : Int32.MaxValue;
            // Example: cap 3 with 5 ScenePoint paths gives 3; cap 1 counts ScenePointCenter paths
            // instead; cap 0 gives all 5 ScenePoint paths.
            _maxCharactersOnScene = Mathf.Min(navigationMaxCount, additionalLimitation);

            // When the level is won by serving characters, spawning is also capped by the number
            // the game system reports as left.
            _charactersLimited = _levelParameters.Condition.Type == Types.LevelConditionType.Characters;

            // CreateCharacterFake needs the prefabs and container assigned above.
            CreateCharacterFake();
        }


        public void StartCharacters()
        {
            if (!IsStarted)
            {
                IsStarted = true;
            }
        }

        public void StopCharacters()
        {
            if (IsStarted)
            {
                IsStarted = false;
            }
        }

        public void PauseCharacters(bool pause)
        {
            IsPaused = pause;
        }

        public void ForceMoveToGoalCharacters()
        {
            foreach (Character character in Characters)
            {
                character.ForceMoveToGoal();
            }
        }

        public void Update()
        {
            if (!IsStarted || IsPaused)
            {
                return;
            }

            _timer -= Time.deltaTime;
            if (_timer > 0)
            {
                return;
            }

            // Nothing spawns while the scene is full or a scripted bunch is still present. The
            // timer stays expired, so the check repeats every frame.
            int canCreateCount = GetCharactersMaxCountToCreate();
            if (canCreateCount <= 0)
            {
                return;
            }

            int count = GetCharactersCountForBunch(_characterBunchCreatedIndex);
            string pathId;
            if (count > 0)
            {
                // A scripted bunch of exactly one uses the centre point paths.
                pathId = GetPathId(count);
            }
            else
            {
                // The integer Range excludes its upper bound, hence Max + 1 for an inclusive
                // random count.
                count = UnityEngine.Random.Range(CreateCharacters.Min, CreateCharacters.Max + 1);
                pathId = GetPathId(_maxCharactersOnScene);
            }

            // Never spawns more than the room computed above; for example, a random 3 with room
            // for 2 spawns 2.
            count = Mathf.Clamp(count, 0, canCreateCount);
            for (int i = 0; i < count; i++)
            {
                PathInfo path = _charactersNavigationSystem.GetFreePath(pathId);
                // With no free path the round ends and the next attempt comes after one second.
                if (path == null || path.IsBusy)
                {
                    _timer = 1;
                    break;
                }

                CreateCharacter(path);
                // Each spawn redraws the wait, so after a bunch the last draw sets the delay to
                // the next round.
                _timer = UnityEngine.Random.Range(IntervalCharacters.Min, IntervalCharacters.Max);
            }

            // The round index advances even if fewer characters spawned than planned.
            _characterBunchCreatedIndex++;
        }

        public Character InteractOrder(string orderId, CharacterInteractState state, out Transform iconTransform)
        {
            iconTransform = null;

            // Sorting by ascending Progress gives the lowest-progress character the first chance
            // to accept.
            Characters.Sort((Character c1, Character c2) => c1.Progress.CompareTo(c2.Progress));

            foreach (Character character in Characters)
            {
                iconTransform = character.BeginInteract(orderId, state);
                if (iconTransform != null)
                {
                    return character;
                }
            }

            return null;
        }

        public Character UseOrder(string orderId, out Transform iconTransform, int extraLikes = 0)
        {
            // The message is published before any character is searched, so it goes out even when
            // no one takes the order.
            MessageRouter.Publish(new UseOrderMessage {OrderId = orderId});

            iconTransform = null;

            Characters.Sort((Character c1, Character c2) => c1.Progress.CompareTo(c2.Progress));

            foreach (Character character in Characters)
            {
                iconTransform = character.UseOrder(orderId, extraLikes);
                if (iconTransform != null)
                {
                    return character;
                }
            }

            return null;
        }

        public Character UseOrder(string orderId)
        {
            Transform iconTransform;
            return UseOrder(orderId, out iconTransform);
        }

        private Character CreateCharacter(PathInfo pathInfo)
        {
            Character character = LeanPool.Spawn(_characterPrefab);
            character.transform.SetParent(_container);
            // A random figure from the loaded prefabs becomes the character's pawn, parented to
            // the character's container.
            PawnView pawn = LeanPool.Spawn(GetRandomFigurePrefab(), Vector3.zero, Quaternion.identity, character.Container);
            character.Identity.Index = _characterIndex;
            character.Identity.Register();

            // Every creation, including the throwaway one, draws the next orders, advancing
            // CharacterOrdersSystem's scripted index or pool.
            List<string> orders = _characterOrdersSystem.GetNextOrder();

            var orderData = _levelDataProvider.GetDeclaredOrders();
            var declarationData = _dataService.CharacterData.Declarations;

            character.SetupRace(_dataService.CharacterData.Appearance.Races);
            character.SetupOrders(orders, DisableCharactersProgress, DisableCharactersLeaving);
            character.Init(pawn, orderData, declarationData);
            character.Navigation.Init(pathInfo);
            Characters.Add(character);
            _characterIndex++;

            return character;
        }

        private void CreateCharacterFake()
        {
            // Index -1 and a null path mark this spawn, which goes straight back to the pool, so
            // real characters start at index 0.
            _characterIndex = -1;
            Character character = CreateCharacter(null);
            RemoveCharacter(character);
        }

        private int GetCharactersMaxCountToCreate()
        {
            int pathsCount = _charactersLimited ? _gameSystem.GetCharactersLeft() : _maxCharactersOnScene;
            int index = Mathf.Max(0, _characterBunchCreatedIndex - 1);
            // If the previous round came from the scripted sequence and characters remain, room is
            // zero, so the next bunch waits until the scene empties.
            if (GetCharactersCountForBunch(index) > 0 && Characters.Count != 0)
            {
                pathsCount = 0;
            }

            // Room is the free scene slots capped by pathsCount; for example, a cap of 4 with 1
            // character present and 2 characters left gives min(3, 2) = 2.
            return Mathf.Clamp(_maxCharactersOnScene - Characters.Count, 0, pathsCount);
        }

        private int GetCharactersCountForBunch(int bunchIndex)
        {
            List<int> bunchSequence = _levelParameters.CreateCharactersSequence;
            // Rounds past the end of the sequence, or a missing sequence, return 0, which switches
            // Update to random counts.
            if (bunchSequence != null && bunchSequence.IsIndexInBounds(bunchIndex))
            {
                return bunchSequence[bunchIndex];
            }

            return 0;
        }

        private string GetPathId(int charactersCount)
        {
            // A single character goes to the centre point; any other count uses the general
            // points.
            if (charactersCount == 1)
            {
                return "ScenePointCenter";
            }

            return "ScenePoint";
        }

        private PawnView GetRandomFigurePrefab()
        {
            return _pawnsPrefabs.GetRandom();
        }

        private void CharacterStateChangedHandler(CharacterStateChangedMessage args)
        {
            // Only the Complete state removes a character; other states are ignored.
            if (args.State == CharacterState.Complete)
            {
                RemoveCharacter(args.Character);
            }
        }

        private void RemoveCharacter(Character character)
        {
            Characters.Remove(character);

            // Both the pawn and the character go back to LeanPool, so later spawns reuse them.
            LeanPool.Despawn(character.Pawn);
            LeanPool.Despawn(character);
        }
    }
}
