/*
 * Mediates the tutorial form. It reads the level and common tutorial data on registration, opens
 * the form to show a step by id, and closes it on request or on the view's global close event.
 * Step lookup tries the level tutorial data first and falls back to the common data. An unknown id
 * closes the form and publishes nothing. A shown step publishes a TutorialStepMessage before the
 * view displays it, and closing always raises TutorialBehaviour's closed event.
 */
using Components;
using Data;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using UI.Behaviours;
using UniRx;

namespace UI.Forms
{
    internal class FormTutorialMediator : FormMediator<FormTutorial>
    {
        [StaticInject] private static IDataService _dataService = null;

        private TutorialData _tutorialCommonData;
        private TutorialData _tutorialData;
        /// <summary>
        /// Created in OnInitialized, then disposed and nulled in OnDeinitialized.
        /// </summary>
        private CompositeDisposable _disposable;

        protected override void OnInitialized()
        {
            _disposable = new CompositeDisposable();
        }

        protected override void OnDeinitialized()
        {
            _disposable?.Dispose();
            _disposable = null;
        }

        protected override void OnRegistered()
        {
            // Read at registration, so OpenTutorial must not run before the mediator is
            // registered.
            _tutorialCommonData = _dataService.TutorialCommonData;
            _tutorialData = _dataService.TutorialData;
        }

        protected override void OnFormOpen()
        {
            View.GlobalCloseEvent += View_GlobalCloseEvent;
        }

        protected override void OnFormClose()
        {
            View.GlobalCloseEvent -= View_GlobalCloseEvent;
        }

        public void OpenTutorial(string id, Identity autoIdentity = null)
        {
            // The form is opened only if it is closed, so repeated calls switch steps without
            // reopening it.
            if (!View.IsOpen) View.Open();
            TutorialStepData stepData;
            // When both data sets hold the id, the level tutorial data wins.
            if (!_tutorialData.Steps.TryGetValue(id, out stepData) && !_tutorialCommonData.Steps.TryGetValue(id, out stepData))
            {
                View.Close();
                return;
            }
            MessageRouter.Publish(new TutorialStepMessage { Id = id });
            View.ShowTutorial(stepData, autoIdentity);
        }

        public void CloseTutorial()
        {
            View.HideTutorial();
            // Close runs only if the form is open, but the closed event fires either way.
            if(View.IsOpen) View.Close();
            TutorialBehaviour.InvokeClosedEvent();
        }

        private void View_GlobalCloseEvent()
        {
            CloseTutorial();
        }
    }
}
