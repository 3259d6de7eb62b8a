/*
 * When the plain map form opens, the mediator builds it with the current city and one segment per
 * entry in the data service's Segments. It forwards segment clicks as SegmentSelectedMessage
 * carrying the index, and removes the handler on close.
 */
using System;
using Kernel.UI;
using Kernel.HSM;
using UI.Forms;
using Contexts.PlainMap;
using Services.Data;
using Kernel.ServiceLocator;
using Services.GameCore;

namespace UI.Forms
{
    internal class FormPlainMapUIMediator : FormMediator<FormPlainMapUI>
    {
        [StaticInject]
        private static IDataService _dataService;
        [StaticInject]
        private static IGameInstance _gameInstance;

        protected override void OnFormOpen()
        {
            // Init clears segments from an earlier open before creating new ones, so each open
            // rebuilds the row.
            View.Init(_gameInstance.CurrentCity, _dataService.Segments.Count);
            View.SegmentClicked += View_SegmentClicked;
        }

        protected override void OnFormClose()
        {
            View.SegmentClicked -= View_SegmentClicked;
        }

        private void View_SegmentClicked(int segmentIndex)
        {
            MessageRouter.Publish(new SegmentSelectedMessage { Index = segmentIndex });
        }
    }
}
