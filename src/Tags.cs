/// <summary>
/// Tag names as enum members. The names must match the Unity tags in use, including UICamera, which
/// is not one of Unity's built-in tags.
/// </summary>
public enum Tags
{
    Respawn,
    Finish,
    EditorOnly,
    MainCamera,
    UICamera,
    Player,
    GameController
}
