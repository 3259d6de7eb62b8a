namespace Kernel.UI
{
    /// <summary>
    /// Back requested: the Escape/back key or a dialog's close button.
    /// </summary>
    public class BackMessage
    {
    }

    /// <summary>
    /// The confirmation dialog's OK.
    /// </summary>
    public class ConfirmOkMessage
    {
    }

    /// <summary>
    /// The confirmation dialog was closed without OK.
    /// </summary>
    public class ConfirmCancelMessage
    {
    }
}
