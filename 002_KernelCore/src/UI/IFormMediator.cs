namespace Kernel.UI
{
    /// <summary>
    /// What a Form calls on its mediators; implemented by FormMediator and FormContentMediator.
    /// </summary>
    internal interface IFormMediator
    {
        void Bind(Form form);

        /// <summary>
        /// OnInitialized, once.
        /// </summary>
        void Initialize();

        /// <summary>
        /// OnDeinitialized, once, if initialized.
        /// </summary>
        void Deinitialize();

        /// <summary>
        /// OnRegistered, once.
        /// </summary>
        void Register();

        void FormOpen();

        void FormOpened();

        void FormClose();

        void FormClosed();
    }
}
