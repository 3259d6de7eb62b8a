/// <summary>
/// Pointer event keys as constants. The stored strings are upper snake case, not the member names.
/// </summary>
public static class CommonEventNames
{
    public const string PointerDown = "POINTER_DOWN";
    public const string PointerDoubleDown = "POINTER_DOUBLE_DOWN";
    public const string PointerClick = "POINTER_CLICK";
}
