/*
 * Spawns and drives the characters shown on the podium. Init loads the podium character and figure
 * prefabs from Resources and finds the container layer. StartCharacters then picks up to four
 * random declarations and builds each one from a pooled base, a random figure, its equipment and
 * its colours. Awake shuffles the initial navigation states and subscribes to character state
 * messages, and Reset disposes that subscription.
 */
using System.Collections.Generic;
using System.Linq;
using Components;
using Components.Navigation;
using Contexts.Game.Components;
using Contexts.Game.Components.CharacterAnimation;
using DarkTonic.MasterAudio;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Lean.Pool;
using Managers;
using Services.Data;
using UniRx;
using UnityEngine;

namespace Contexts.Game.Systems
{
    public class PodiumCharactersSystem : IDisposableService
    {
        [StaticInject]
        private static IDataService _dataService;

        private PodiumCharacter _characterPrefab;
        private CharacterFigure[] _figuresPrefabs;
        private Transform _container;
        private List<PodiumCharacterInfo> _characterDeclarations = new List<PodiumCharacterInfo>();
        private List<PodiumCharacter> _characters = new List<PodiumCharacter>();

        /// <summary>
        /// These are the starting navigation states; Awake shuffles them once, and CreateCharacter
        /// hands them out by spawn index.
        /// </summary>
        private List<string> _initialStates = new List<string>
        {
            "##PodiumStart",
            "##PodiumEnter",
            "##PodiumBeginShow",
            "##PodiumShow",
            "##PodiumStandShow",
            "##PodiumEnd",
            "##PodiumBackBeginShow",
            "##PodiumBackShow",
            "##PodiumBackStandShow",
            "##PodiumExit",
            "##PodiumComplete"
        };

        private CompositeDisposable _disposable;

        public void Awake()
        {
            // Sorting by Random.value shuffles the list, and the new order holds for every
            // character spawned afterwards.
            _initialStates = _initialStates.OrderBy(x => Random.value).ToList();
            _disposable = new CompositeDisposable();

            MessageRouter.Subscribe<CharacterStateChangedMessage>(CharacterStateChangedHandler)
                .AddTo(_disposable);
        }

        public void Destroy()
        {
        }
        /// <summary>
        /// Ends the subscription made in Awake; the ?. covers a call made before Awake has run.
        /// </summary>
        public void Reset()
        {
            _disposable?.Dispose();
        }

        public void Init()
        {
            _characterPrefab = Resources.Load<PodiumCharacter>("Game/Characters/PodiumCharacter");
            _figuresPrefabs = Resources.LoadAll<CharacterFigure>("Game/Characters/Figures");

            var container = IdentityManager.GetIdentity("Layer", "PodiumCharacters");
            _container = container.transform;
        }

        public void StartCharacters()
        {
            // Random order followed by Take(4) selects at most four declarations, and fewer are
            // spawned when fewer are declared.
            var characters = _characterDeclarations
                .OrderBy(x => Random.value)
                .Take(4)
                .ToList();

            for(var i=0; i<characters.Count; ++i)
                CreateCharacter(characters[i]);
        }

        private void CreateCharacter(PodiumCharacterInfo info)
        {
            // заспавнить основу
            var character = LeanPool.Spawn(_characterPrefab);
            // The character is parented under the container found in Init, so Init must run before
            // StartCharacters.
            character.transform.SetParent(_container);

            // заспавнить фигуру
            var figure = LeanPool.Spawn(GetRandomFigurePrefab(),
                Vector3.zero,
                Quaternion.identity,
                character.Container);

            // раздать раскрасть фигуре и выставить на монтере

            character.Init(figure, info, _dataService.CharacterData.Appearance.Races);

            // The current character count serves as this character's index and picks its initial
            // state, wrapping with modulo; with 11 states, the twelfth character (index 11) gets
            // the first state again.
            character.Navigation.Init(_characters.Count, _initialStates[_characters.Count % _initialStates.Count]);

            // экипировать можно только после назначения анимлайнера
            foreach (var item in info.CurrentEquipments)
            {
                // A null value marks an empty slot, so the figure drops that declaration instead
                // of equipping an item.
                if (item.Value != null)
                    figure.SetEquipment(item.Value);
                else
                    figure.RemoveDeclaration(item.Key);
            }

            figure.ApplyColors();
            // The character is added last, so the _characters.Count used above still equals this
            // character's index.
            _characters.Add(character);
        }

        private CharacterFigure GetRandomFigurePrefab()
        {
            return _figuresPrefabs.GetRandom();
        }

        private void CharacterStateChangedHandler(CharacterStateChangedMessage args)
        {
            var character = args.Character;
            var state = args.State;

            switch (state)
            {
                case Types.CharacterState.Complete:
                {
                    var isOrderSuccess = character.IsOrderSuccess;
                    break;
                }
            }
        }

    }
}
