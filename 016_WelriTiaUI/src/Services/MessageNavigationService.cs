using Dax.Analyzer;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Linq;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.Messages;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Utils;
using WelriTia.UI;
using WelriTia.UI.Views;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Handles navigating to model messages by determining the relevant object(s) and focusing either a properties/collections editor, or a DAX expression editor.
    /// </summary>
    internal class MessageNavigationService : IMessageNavigationService
    {
        private readonly IModelManagerService modelManagerService;
        private readonly Shared.Services.Messages.IModelMessagesService modelMessagesService;
        private readonly Lazy<INavigationService> navigationService;

        /// <summary>
        /// The navigation factory is optional; when null, the program's service container supplies
        /// it.
        /// </summary>
        public MessageNavigationService(
            IModelManagerService modelManagerService,
            Shared.Services.Messages.IModelMessagesService modelMessagesService,
            Func<INavigationService> navigationService = null)
        {
            this.modelManagerService = modelManagerService;
            this.modelMessagesService = modelMessagesService;

            // Resolving the navigation service lazily defers the container lookup until the first
            // navigation, so construction never depends on it; a supplied factory replaces the
            // container lookup.
            this.navigationService = new Lazy<INavigationService>(navigationService ?? Program.DI<INavigationService>);
        }

        private INavigationService NavigationService => navigationService.Value;

        public ModelMessage LastNavigatedMessage { get; private set; }

        public void NavigateToMessage(ModelMessage message)
        {
            if (message == null)
            {
                return;
            }

            // Recorded before any checks below, so it is set even when the model is not loaded and
            // nothing else happens.
            LastNavigatedMessage = message;

            // If possible, and if the source is an open editor, bring the relevant view to the front and select the text:
            if (message.Source is ICodeEditorView editorView && editorView.Editor != null)
            {
                // Only sources that are both a code editor and a UI view can be brought forward;
                // otherwise the text is not selected.
                if (message.Source is BaseUIView ui)
                {
                    NavigationService.GoTo(ui);
                    // FromChar and ToChar are both inclusive, so the length adds one; e.g.
                    // FromChar 10, ToChar 14 selects 5 characters starting at 10.
                    editorView.Editor.Select(message.FromChar, message.ToChar - message.FromChar + 1);
                }
            }

            // If the model isn't loaded, we're done here:
            if (!modelManagerService.IsModelLoaded)
            {
                return;
            }

            // If the source is DAX expression, find the source object:
            if (message.Source is ReferencingObject referencing)
            {
                GoToExpression(referencing, message.FromChar, message.ToChar);
            }

            // If the message is related to a TabularNamedObject, focus it:
            if (message.Source is ITabularNamedObject tb && message.Message != null)
            {
                // The message text decides which expression property gets preselected; the
                // prefixes are compared case-sensitively and anything else falls back to the main
                // expression.
                var memberType = ExpressionProperty.Expression;
                if (message.Message.StartsWith("Detail rows", StringComparison.Ordinal))
                {
                    memberType = ExpressionProperty.DetailRowsExpression;
                }
                else if(message.Message.StartsWith("Format string", StringComparison.Ordinal))
                {
                    memberType = ExpressionProperty.FormatStringExpression;
                }

                NavigationService.GoTo(tb, 
                    new GotoBehavior { FocusTarget = FocusTarget.Editor, PreselectEditorProperty = memberType });
            }

            // If the message is related to a TOM object that is still part of the model, navigate to its wrapper object:
            if (message.Source is MetadataObject mo && !mo.IsRemoved)
            {
                var wrapper = modelManagerService.ModelHandler.GetWrapperObject(mo);
                NavigationService.GoTo(wrapper, null);
            }
        }

        public void NavigateToRootCause(ModelMessage message)
        {
            // Only the first root cause is followed; messages without root causes are ignored.
            if (message == null || message.RootCauses.Count == 0 || !modelManagerService.IsModelLoaded) return;

            // Find the message that originated the cascading errors:
            var root = message.RootCauses[0];
            // A root cause can only be matched by a non-cascading error whose source equals it;
            // warnings and other cascading errors are skipped.
            var firstMessage = modelMessagesService.ModelMessages.FirstOrDefault(m =>
                !m.IsCascading && m.MessageType == MessageType.Error && root.Equals(m.Source));

            // If found, navigate to that message:
            if (firstMessage != null)
            {
                NavigateToMessage(firstMessage);
            }
            else
            {
                // Go to the first object responsible for the cascading errors, and focus relevant DAX property (if any):
                GoToExpression(root, -1, -1);
            }
        }


        /// <summary>
        /// Focuses a DAX expression in the WelriTia UI.
        /// </summary>
        /// <param name="expression">The expression to focus.</param>
        /// <param name="highlightFrom">If not -1, the text from this position will be highlighted.</param>
        /// <param name="highlightTo">If not -1, the text to this position will be highlighted.</param>
        private void GoToExpression(ReferencingObject expression, int highlightFrom, int highlightTo)
        {
            // Get the ITabularObject corresponding to the underlying object:
            var root = expression.GetWrapperObject(modelManagerService.ModelHandler);
            // Nothing happens when no wrapper object exists for the expression's owner.
            if (root != null)
            {
                NavigationService.GoTo(root, new GotoBehavior
                {
                    PreselectEditorProperty = expression.DaxProperty.ToExpressionProperty(),
                    HighlightFrom = highlightFrom,
                    HighlightTo = highlightTo,
                    FocusTarget = FocusTarget.Editor
                });
            }
        }
    }
}
