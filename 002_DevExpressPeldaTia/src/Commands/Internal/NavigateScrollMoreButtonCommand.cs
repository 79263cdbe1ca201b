/*
 * Wraps a scroll container controller as a scheduler menu command that scrolls that container one
 * step in a direction fixed at construction. The UI state always reports visible and enabled, so
 * only the controller's CanScroll flag decides at execution time whether anything happens.
 */
using DevExpress.Utils;
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Commands.Internal {
    public class NavigateScrollMoreButtonCommand : SchedulerMenuItemSimpleCommand {
        ScrollContainerController scrollController;
        /// <summary>
        /// True selects ScrollUp and false selects ScrollDown; nothing changes it after
        /// construction.
        /// </summary>
        bool goUp;
        public NavigateScrollMoreButtonCommand(SchedulerControl control, ScrollContainerController scrollController, bool goUp)
            : base(control) {
            Guard.ArgumentNotNull(scrollController, "scrollController");
            this.scrollController = scrollController;
            this.goUp = goUp;
        }
        internal ScrollContainerController ScrollController { get { return scrollController; } }
        internal bool GoUp { get { return goUp; } }
        protected internal override void ExecuteCore() {
            // Does nothing when the container cannot scroll, because UpdateUIStateCore never
            // disables the command.
            if (!ScrollController.CanScroll)
                return;
            if (GoUp)
                ScrollController.ScrollUp();
            else
                ScrollController.ScrollDown();
        }
        public override SchedulerStringId MenuCaptionStringId {
            get { return SchedulerStringId.MenuItem_Command_NavigateScrollMoreButton; }
        }
        public override SchedulerStringId DescriptionStringId {
            get {
                return SchedulerStringId.Msg_NavigateScrollMoreButton;
            }
        }
        public override SchedulerMenuItemId MenuId {
            get {
                return SchedulerMenuItemId.NavigateScrollMoreButton;
            }
        }
        protected override void UpdateUIStateCore(ICommandUIState state) {
            state.Visible = true;
            state.Enabled = true;
        }
    }
}
