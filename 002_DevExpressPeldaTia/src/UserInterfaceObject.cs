/*
 * Models named user-facing choices such as appointment labels and statuses. UserInterfaceObject
 * holds an id, a display name and a menu caption, and raises PropertyChanged when any of them
 * changes. UserInterfaceObjectCollection<T> keeps such items in order. Add goes through
 * CreateItem, which gives an item without an id the next default id, and then through the
 * subclass's CreateItemInstance. Subclasses supply item creation, cloning and the default content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Utils;
namespace DevExpress.PeldaTia {
	#region IUserInterfaceObject
	/// <summary>A named choice shown to the user, such as a label or a status.</summary>
	public interface IUserInterfaceObject {
		object Id { get; }
		string DisplayName { get; set; }
		string MenuCaption { get; set; }
	}
	public interface IAppointmentLabel : IUserInterfaceObject {
		int ColorValue { get; set; }
		string NamedColorValue { get; set; }
	}
	public enum AppointmentStatusType { Free, Tentative, Busy, OutOfOffice, WorkingElsewhere, Custom }
	public interface IAppointmentStatus : IUserInterfaceObject {
		AppointmentStatusType Type { get; }
	}
	#endregion
	#region UserInterfaceObject
	/// <summary>Id, display name and menu caption (which defaults to the display name), with change notification.</summary>
	public abstract class UserInterfaceObject : IUserInterfaceObject, INotifyPropertyChanged {
		object id;
		string displayName;
		string menuCaption;
		protected UserInterfaceObject(object id, string displayName) : this(id, displayName, displayName) { }
		protected UserInterfaceObject(object id, string displayName, string menuCaption) {
			this.id = id;
			this.displayName = displayName ?? String.Empty;
			// A null caption falls back to the display name after its own null check, so (5, null,
			// null) yields "" for both texts.
			this.menuCaption = menuCaption ?? this.displayName;
		}
		public event PropertyChangedEventHandler PropertyChanged;
		public object Id { get { return id; } }
		public string DisplayName {
			get { return displayName; }
			set {
				// Setting an equal value raises nothing; unlike the constructor, the setter stores
				// null as given.
				if (displayName == value)
					return;
				displayName = value;
				RaisePropertyChanged("DisplayName");
			}
		}
		public string MenuCaption {
			get { return menuCaption; }
			set {
				if (menuCaption == value)
					return;
				menuCaption = value;
				RaisePropertyChanged("MenuCaption");
			}
		}
		protected internal void SetId(object value) {
			// Object.Equals compares boxed ids by value, so setting 3 over 3 raises nothing.
			if (Object.Equals(id, value))
				return;
			id = value;
			RaisePropertyChanged("Id");
		}
		/// <summary>
		/// Copies only the two texts, through the setters, so each change is announced; the id
		/// stays, and a null source changes nothing.
		/// </summary>
		protected internal virtual void Assign(UserInterfaceObject source) {
			if (source == null)
				return;
			DisplayName = source.DisplayName;
			MenuCaption = source.MenuCaption;
		}
		protected internal void OnChanged(string propertyName, object oldValue, object newValue) {
			RaisePropertyChanged(propertyName);
		}
		protected internal void RaisePropertyChanged(string propertyName) {
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		public override string ToString() {
			return displayName;
		}
	}
	/// <summary>Labels or statuses in order, reachable by id.</summary>
	public abstract class UserInterfaceObjectCollection<T> : PersistentObjectCollection<T> where T : IUserInterfaceObject {
		protected UserInterfaceObjectCollection() : base(DXCollectionUniquenessProviderType.None) { }
		protected override object GetItemId(T item) {
			return item.Id;
		}
		public T FirstOrDefault(Func<T, bool> predicate) {
			// Scans in collection order and returns the first match, or default(T) when nothing
			// matches.
			foreach (T item in this)
				if (predicate(item))
					return item;
			return default(T);
		}
		/// <summary>Adds a new item with the next id; returns its position.</summary>
		public int Add(string displayName, string menuCaption) {
			return Add(CreateItem(null, displayName, menuCaption));
		}
		/// <summary>An item with the given id, or with the next default id when none is given.</summary>
		protected internal T CreateItem(object id, string displayName, string menuCaption) {
			return CreateItemInstance(id ?? ProvideDefaultId(), displayName, menuCaption);
		}
		protected internal virtual object ProvideDefaultId() {
			// The default id is the current count: with three items, Add gives the new item id 3.
			return Count;
		}
		protected internal abstract T CreateItemInstance(object id, string displayName, string menuCaption);
		protected internal abstract T CloneItem(T item);
		/// <summary>The items a collection starts with.</summary>
		protected internal abstract UserInterfaceObjectCollection<T> CreateDefaultContent();
	}
	#endregion
}
