/*
 * Base component for item storages whose items are either held unbound or backed by an external
 * data source, and the lazily created ISourceObjectManager decides which. Value reads and writes
 * go through mappings and custom fields when the manager is not ready. Otherwise they go through
 * the manager's row-handle accessors. ReloadData drives the manager's load, and load failures can
 * be reported to subscribers through LoadException.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.PeldaTia.Internal;
using System.Collections.Generic;
namespace DevExpress.PeldaTia.Internal {
	[
	DXToolboxItem(false),
	ToolboxItem(false)
	]
	public abstract class ItemDataStorage<TItem> : IComponent where TItem : IPersistentObject {
		/// <summary>
		/// Makes ReloadData calls run one at a time, so their BatchMode on/off sequences cannot
		/// overlap.
		/// </summary>
		readonly object reloadDataLock = new object();
		internal ISourceObjectManager<TItem> sourceObjectManager;
		protected ItemDataStorage() {
		}
		#region Properties
		[Browsable(false)]
		public bool UnboundMode { get { return SourceObjectManager.IsReady == false; } }
		#endregion
		#region Events
		[Browsable(false)]
		public event SchedulerUnhandledExceptionEventHandler LoadException;
		#endregion
		#region IComponent Members
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public virtual ISite Site { get; set; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public event EventHandler Disposed;
		public void Dispose() {
			Dispose(true);
		}
		#endregion
		/// <summary>
		/// BatchMode is cleared in finally, so it resets even when LoadObjects throws.
		/// </summary>
		public virtual void ReloadData() {
			lock (reloadDataLock) {
				SourceObjectManager.BatchMode = true;
				try {
					SourceObjectManager.LoadObjects();
				}
				finally {
					SourceObjectManager.BatchMode = false;
				}
			}
		}
		public object GetObjectValue(TItem obj, string columnName) {
			// In unbound mode a known column goes through its mapping, and any other name falls
			// back to the item's CustomFields.
			if (UnboundMode) {
				MappingBase mapping = SourceObjectManager.UnboundActualMappings.GetByMember(columnName);
				return mapping == null ? obj.CustomFields[columnName] : mapping.GetValue(obj);
			}
			object value = null;
			// In bound mode the value is read from the data source row identified by the item's
			// RowHandle.
			SourceObjectManager.GetSourceObjectPropertyValue(obj, obj.RowHandle, columnName, out value);
			return value;
		}
		public void SetObjectValue(TItem obj, string columnName, object val) {
			if (UnboundMode) {
				MappingBase mapping = SourceObjectManager.UnboundActualMappings.GetByMember(columnName);
				if (mapping == null)
					obj.CustomFields[columnName] = val;
				else
					mapping.SetValue(obj, val);
			}
			else
				SourceObjectManager.SetSourceObjectPropertyValue(obj.RowHandle, columnName, val);
		}
		/// <summary>
		/// Created on first access through the abstract CreateSourceObjectManager and kept for
		/// later calls.
		/// </summary>
		internal ISourceObjectManager<TItem> SourceObjectManager {
			get {
				if (sourceObjectManager == null)
					sourceObjectManager = CreateSourceObjectManager();
				return sourceObjectManager;
			}
		}
		internal abstract ISourceObjectManager<TItem> CreateSourceObjectManager();
		/// <summary>
		/// Removes the component from its site's container first, then raises Disposed.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				lock (this) {
					if (Site != null && Site.Container != null)
						Site.Container.Remove(this);
					if (Disposed != null)
						Disposed(this, EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// Returns true only if a LoadException subscriber marked the exception handled; with no
		/// subscribers, it returns the args' initial Handled value.
		/// </summary>
		internal bool RaiseLoadException(Exception e) {
			SchedulerUnhandledExceptionEventArgs args = new SchedulerUnhandledExceptionEventArgs(e);
			if (LoadException != null)
				LoadException(this, args);
			return args.Handled;
		}
	}
}
