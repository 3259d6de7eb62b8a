public static partial class Consts
{
    public static partial class Resources
    {
        public static partial class Game
        {
            /// <summary>
            /// Fixed asset paths that take no format arguments.
            /// </summary>
            public const string Character = "Game/Characters/Character";
            public const string PodiumCharacter = "Game/Characters/PodiumCharacter";
            public const string CharacterFigures = "Game/Characters/Figures";

            /// <summary>
            /// Numbered slots are filled by string.Format. The folder formats end in a slash so
            /// that a file name can be appended directly.
            /// </summary>
            public const string CityFormat = "Game/{0}/";
            public const string SharedFolder = "Game/Shared/";
            public const string SegmentFormat = "Game/{0}/Segment_{1}/";

            public const string ScenePrefabFormat = "Game/{0}/Segment_{1}/Scene";
            /// <summary>
            /// Concatenated at compile time, so it keeps ScenePrefabFormat's two slots and adds a
            /// third: ("Paris", 1, "X") gives Game/Paris/Segment_1/Scene/X.
            /// </summary>
            public const string SceneItemFormat = ScenePrefabFormat + "/{2}";

            /// <summary>
            /// Each of these per-segment formats takes three arguments, in the same order as the
            /// scene formats.
            /// </summary>
            public const string HolderProductFormat = "Game/{0}/Segment_{1}/Holder/{2}";
            public const string BubbleFormat = "Game/{0}/Segment_{1}/Bubble/{2}";
            public const string SelectorFormat = "Game/{0}/Segment_{1}/Selector/{2}";
            public const string RewardsProductionFormat = "Game/{0}/Segment_{1}/Rewards/Production/{2}";

            public const string AnimationsProductionFormat = "Game/{0}/Segment_{1}/Animations/Production/{2}";
            public const string AnimationsProductAppearingFormat = "Game/{0}/Segment_{1}/Animations/ProductAppearing/{2}";
            public const string LevelTargetFormat = "Game/{0}/Segment_{1}/LevelTarget/{2}";

            /// <summary>
            /// The shared variant drops the two leading slots, so its three arguments sit in {0} to
            /// {2}. The per-segment variant needs five arguments.
            /// </summary>
            public const string SharedEquipmentsItemFormat = "Game/Shared/Equipments/{0}/{1}/{2}";
            public const string EquipmentsItemFormat = "Game/{0}/Segment_{1}/Equipments/{2}/{3}/{4}";
            public const string EquipmentEmpty = "Game/Shared/Equipments/Empty";

            /// <summary>
            /// FxFolder is a folder prefix, and BoosterFxFormat fills one argument under its
            /// Boosters subfolder.
            /// </summary>
            public const string FxFolder = "Game/Shared/Fx/";
            public const string BoosterFxFormat = "Game/Shared/Fx/Boosters/{0}";
        }
    }
}
