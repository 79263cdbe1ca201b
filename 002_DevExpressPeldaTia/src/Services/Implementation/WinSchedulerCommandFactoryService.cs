/*
 * Extends the base scheduler command factory with a further set of command registrations. The
 * constructor only forwards the command target to the base class. The work happens in the
 * repository-populating override: it lets the base class fill the repository first, then registers
 * more commands keyed by SchedulerCommandId. Each registration supplies a lambda that builds a new
 * command object from its argument, so a fresh command is created on each invocation of that
 * lambda rather than while the repository is being populated.
 */
using DevExpress.PeldaTia.Commands;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Services.Implementation
{
	#region WinSchedulerCommandFactoryService
	public class WinSchedulerCommandFactoryService : SchedulerCommandFactoryService
	{
		public WinSchedulerCommandFactoryService(ISchedulerCommandTarget target)
			: base(target)
		{
		}
		/// <summary>
		/// Two kinds of registration follow. Most entries use AddCommand. The resource navigation,
		/// paging and expand/collapse IDs use ReplaceCommand instead, pairing each ID with a
		/// Win-suffixed command class.
		/// </summary>
		protected internal override void PopulateCommandRepository(SchedulerCommandRepository repository)
		{
			// This must run before every call below, so that those calls work on a repository that
			// already holds the base class's entries.
			base.PopulateCommandRepository(repository);
			// AddCommand is used from here for focus movement, appointment selection, agenda
			// interval moves, tab switching, scrolling by physical offset and the category
			// resource selector.
			this.AddCommand(repository, SchedulerCommandId.MoveFocusNext, x => new MoveFocusNextCommand(x));
			this.AddCommand(repository, SchedulerCommandId.MoveFocusPrev, x => new MoveFocusPrevCommand(x));
			this.AddCommand(repository, SchedulerCommandId.SplitAppointment, x => new SplitAppointmentOperationCommand(x));
			this.AddCommand(repository, SchedulerCommandId.SelectNextAppointment, x => new SelectNextAppointmentCommand(x));
			this.AddCommand(repository, SchedulerCommandId.SelectPrevAppointment, x => new SelectPrevAppointmentCommand(x));
			this.AddCommand(repository, SchedulerCommandId.AgendaViewMoveNextInterval, x => new AgendaViewMoveNextInterval(x));
			this.AddCommand(repository, SchedulerCommandId.AgendaViewMovePrevInterval, x => new AgendaViewMovePrevInterval(x));
			this.AddCommand(repository, SchedulerCommandId.AgendaViewSelectNextAppointment, x => new AgendaViewSelectNextAppointmentCommand(x));
			this.AddCommand(repository, SchedulerCommandId.AgendaViewSelectPrevAppointment, x => new AgendaViewSelectPrevAppointment(x));
			this.AddCommand(repository, SchedulerCommandId.SwitchActiveTab, x => new SwitchActiveTabCommand(x));
			this.AddCommand(repository, SchedulerCommandId.ScrollVerticallyByPhysicalOffset, x => new ScrollVerticallyByPhysicalOffsetCommand(x));
			this.AddCommand(repository, SchedulerCommandId.ScrollHorizontallyByPhysicalOffset, x => new ScrollHorizontallyByPhysicalOffsetCommand(x));
			this.AddCommand(repository, SchedulerCommandId.ShowCategoryResourceSelector, x => new ShowCategoryResourceSelectorCommand(x));
			this.AddCommand(repository, SchedulerCommandId.CloseResourceTab, x => new CloseResourceTabCommand(x));
			this.AddCommand(repository, SchedulerCommandId.MoreResourcesMenu, x => new MoreResourcesTabCommand(x));
			// Each of these ten IDs is paired with a Win-suffixed class through ReplaceCommand
			// rather than AddCommand.
			this.ReplaceCommand(repository, SchedulerCommandId.NavigateNextResource, x => new NavigateNextResourceWinCommand(x));
			this.ReplaceCommand(repository, SchedulerCommandId.NavigatePrevResource, x => new NavigatePrevResourceWinCommand(x));
			this.ReplaceCommand(repository, SchedulerCommandId.IncrementResourcePerPageCount, x => new IncrementResourcePerPageCountWinCommand(x));
			this.ReplaceCommand(repository, SchedulerCommandId.DecrementResourcePerPageCount, x => new DecrementResourcePerPageCountWinCommand(x));
			this.ReplaceCommand(repository, SchedulerCommandId.NavigateFirstResource, x => new NavigateFirstResourceWinCommand(x));
			this.ReplaceCommand(repository, SchedulerCommandId.NavigateLastResource, x => new NavigateLastResourceWinCommand(x));
			this.ReplaceCommand(repository, SchedulerCommandId.NavigateResourcePageBackward, x => new NavigateResourcePageBackwardWinCommand(x));
			this.ReplaceCommand(repository, SchedulerCommandId.NavigateResourcePageForward, x => new NavigateResourcePageForwardWinCommand(x));
			this.ReplaceCommand(repository, SchedulerCommandId.ExpandResource, x => new ExpandResourceWinCommand(x));
			this.ReplaceCommand(repository, SchedulerCommandId.CollapseResource, x => new CollapseResourceWinCommand(x));
			// The year view commands come in two groups: plain moves for next and previous day and
			// for up and down, then Extend variants covering the same four directions.
			this.AddCommand(repository, SchedulerCommandId.YearViewMoveNextDay, x => new YearViewMoveNextDayCommand(x));
			this.AddCommand(repository, SchedulerCommandId.YearViewMovePrevDay, x => new YearViewMovePrevDayCommand(x));
			this.AddCommand(repository, SchedulerCommandId.YearViewMoveUp, x => new YearViewMoveUpCommand(x));
			this.AddCommand(repository, SchedulerCommandId.YearViewMoveDown, x => new YearViewMoveDownCommand(x));
			this.AddCommand(repository, SchedulerCommandId.YearViewExtendMoveUp, x => new YearViewExtendMoveUpCommand(x));
			this.AddCommand(repository, SchedulerCommandId.YearViewExtendMoveDown, x => new YearViewExtendMoveDownCommand(x));
			this.AddCommand(repository, SchedulerCommandId.YearViewExtendMoveNextDay, x => new YearViewExtendMoveNextDayCommand(x));
			this.AddCommand(repository, SchedulerCommandId.YearViewExtendMovePrevDay, x => new YearViewExtendMovePrevDayCommand(x));
		}
	}
	#endregion
}
