namespace Kernel.UI
{
    /// <summary>
    /// Component beside a form that connects it to the game; the form calls the hooks of Mediator.
    /// </summary>
    public class FormMediator<TForm> : Mediator where TForm : Form
    {
        /// <summary>
        /// The form, set before OnInitialized.
        /// </summary>
        public TForm View { get; private set; }

        internal override void Bind(Form form)
        {
            View = form as TForm ?? GetComponent<TForm>();
        }
    }
}
