namespace Kernel.UI
{
    /// <summary>
    /// Component beside a FormContent that connects it to the game; the hosting dialog calls the
    /// hooks of Mediator as it opens and closes.
    /// </summary>
    public class FormContentMediator<TForm, TContent> : Mediator
        where TForm : FormDialog
        where TContent : FormContent
    {
        /// <summary>
        /// The content, set before OnInitialized.
        /// </summary>
        public TContent View { get; private set; }

        /// <summary>
        /// The dialog hosting the content, set before OnInitialized.
        /// </summary>
        public TForm Form { get; private set; }

        internal override void Bind(Kernel.UI.Form form)
        {
            Form = form as TForm ?? GetComponentInParent<TForm>();
            View = GetComponent<TContent>();
        }
    }
}
