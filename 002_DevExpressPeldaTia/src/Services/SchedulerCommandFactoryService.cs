/*
 * Turns command ids into new command objects. A repository maps each id to a creator function. The
 * factory service fills that repository once, on the first request, and then calls the matching
 * creator with its target on every CreateCommand. Subclasses change the set by overriding
 * PopulateCommandRepository: AddCommand registers new ids and ReplaceCommand swaps the creator of
 * an id that is already registered.
 */
using System;
using System.Collections.Generic;
using DevExpress.PeldaTia.Commands;
namespace DevExpress.PeldaTia.Services {
	/// <summary>Makes the scheduler's commands by id.</summary>
	public interface ISchedulerCommandFactoryService {
		/// <summary>
		/// The implementation in this file returns null when the id has no creator or when the
		/// service has no target.
		/// </summary>
		SchedulerCommand CreateCommand(SchedulerCommandId id);
	}
	/// <summary>The command makers registered by id.</summary>
	public class SchedulerCommandRepository {
		/// <summary>
		/// Holds one creator per id. Each creator receives the command target and builds a fresh
		/// command, so no command instance is stored here.
		/// </summary>
		readonly Dictionary<SchedulerCommandId, Func<ISchedulerCommandTarget, SchedulerCommand>> creators = new Dictionary<SchedulerCommandId, Func<ISchedulerCommandTarget, SchedulerCommand>>();
		public void Add(SchedulerCommandId id, Func<ISchedulerCommandTarget, SchedulerCommand> creator) {
			// A second Add for the same id throws. A subclass that registers a base id again
			// through AddCommand therefore fails the first time the repository is built;
			// ReplaceCommand is the way to swap an existing entry.
			if (creators.ContainsKey(id))
				throw new ArgumentException("A command is already registered for " + id + ".", "id");
			creators.Add(id, creator);
		}
		public void Replace(SchedulerCommandId id, Func<ISchedulerCommandTarget, SchedulerCommand> creator) {
			// The indexer adds the entry or overwrites it, so Replace also works for an id that
			// was never registered. A null creator is stored as given and later makes
			// CreateCommand return null.
			creators[id] = creator;
		}
		public Func<ISchedulerCommandTarget, SchedulerCommand> GetCreator(SchedulerCommandId id) {
			Func<ISchedulerCommandTarget, SchedulerCommand> creator;
			// An unknown id gives null here, where the dictionary indexer would throw
			// KeyNotFoundException.
			return creators.TryGetValue(id, out creator) ? creator : null;
		}
	}
	/// <summary>
	/// Makes a new command for each request from the repository that PopulateCommandRepository
	/// fills on first use; an id with nothing registered gives null.
	/// </summary>
	public class SchedulerCommandFactoryService : ISchedulerCommandFactoryService {
		readonly ISchedulerCommandTarget target;
		/// <summary>
		/// Stays null until the first read of Repository builds and fills it.
		/// </summary>
		SchedulerCommandRepository repository;
		public SchedulerCommandFactoryService(ISchedulerCommandTarget target) {
			this.target = target;
		}
		SchedulerCommandRepository Repository {
			get {
				// The repository is built and populated once per service instance, at first access
				// rather than in the constructor. The virtual PopulateCommandRepository therefore
				// runs after every constructor, including a subclass's, has finished.
				if (repository == null) {
					repository = new SchedulerCommandRepository();
					PopulateCommandRepository(repository);
				}
				return repository;
			}
		}
		/// <summary>Registers the commands every scheduler has: the date navigation of the navigation bar, the resource navigator's paging and the expanding and collapsing of resources.</summary>
		protected internal virtual void PopulateCommandRepository(SchedulerCommandRepository repository) {
			// Thirteen ids are registered here. Each lambda creates a new command per call, so two
			// requests for the same id never share an instance.
			AddCommand(repository, SchedulerCommandId.NavigateViewBackward, x => new NavigateViewBackwardCommand(x));
			AddCommand(repository, SchedulerCommandId.NavigateViewForward, x => new NavigateViewForwardCommand(x));
			AddCommand(repository, SchedulerCommandId.GotoToday, x => new GotoTodayCommand(x));
			AddCommand(repository, SchedulerCommandId.NavigateFirstResource, x => new NavigateFirstResourceCommand(x));
			AddCommand(repository, SchedulerCommandId.NavigateLastResource, x => new NavigateLastResourceCommand(x));
			AddCommand(repository, SchedulerCommandId.NavigateNextResource, x => new NavigateNextResourceCommand(x));
			AddCommand(repository, SchedulerCommandId.NavigatePrevResource, x => new NavigatePrevResourceCommand(x));
			AddCommand(repository, SchedulerCommandId.NavigateResourcePageForward, x => new NavigateResourcePageForwardCommand(x));
			AddCommand(repository, SchedulerCommandId.NavigateResourcePageBackward, x => new NavigateResourcePageBackwardCommand(x));
			AddCommand(repository, SchedulerCommandId.IncrementResourcePerPageCount, x => new IncrementResourcePerPageCountCommand(x));
			AddCommand(repository, SchedulerCommandId.DecrementResourcePerPageCount, x => new DecrementResourcePerPageCountCommand(x));
			AddCommand(repository, SchedulerCommandId.ExpandResource, x => new ExpandResourceCommand(x));
			AddCommand(repository, SchedulerCommandId.CollapseResource, x => new CollapseResourceCommand(x));
		}
		protected internal void AddCommand(SchedulerCommandRepository repository, SchedulerCommandId id, Func<ISchedulerCommandTarget, SchedulerCommand> creator) {
			repository.Add(id, creator);
		}
		protected internal void ReplaceCommand(SchedulerCommandRepository repository, SchedulerCommandId id, Func<ISchedulerCommandTarget, SchedulerCommand> creator) {
			repository.Replace(id, creator);
		}
		public virtual SchedulerCommand CreateCommand(SchedulerCommandId id) {
			Func<ISchedulerCommandTarget, SchedulerCommand> creator = Repository.GetCreator(id);
			// Repository is read before the null-target check, so the repository gets populated
			// even when target is null.
			return creator == null || target == null ? null : creator(target);
		}
	}
}
