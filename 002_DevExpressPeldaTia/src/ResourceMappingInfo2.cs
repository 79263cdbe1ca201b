/*
 * Resource mapping settings bound to a resource data storage, with an added color-saving setting
 * that raises a change notification when it changes.
 */
using System.Windows.Forms;
using DevExpress.Utils.Serializing;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils;
using DevExpress.Utils.Controls;
namespace DevExpress.PeldaTia {
	#region ResourceMappingInfo2 (internal class)
	internal class ResourceMappingInfo2 : ResourceMappingInfo {
		readonly ResourceDataStorage itemStorage;
		DXColorSavingType colorSavingType;
		#region Constructor
		public ResourceMappingInfo2(ResourceDataStorage itemStorage)
			: base() {
			this.itemStorage = itemStorage;
		}
		#endregion
		#region ColorSavingType
		/// <summary>
		/// Assigning the current value returns early, so RaiseChanged fires only on an actual
		/// change.
		/// </summary>
		internal DXColorSavingType ColorSavingType {
			get { return colorSavingType; }
			set {
				if (colorSavingType == value)
					return;
				colorSavingType = value;
				RaiseChanged();
			}
		}
		#endregion
		/// <summary>
		/// Gives the base class the resource storage passed to the constructor.
		/// </summary>
		protected override IPersistentObjectStorage<Resource> ObjectStorage { get { return itemStorage; } }
	} 
	#endregion
}
