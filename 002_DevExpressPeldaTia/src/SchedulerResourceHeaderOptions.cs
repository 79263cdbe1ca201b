/*
 * Adds image settings to resource header options: a fixed image size and the interpolation mode
 * used for scaling. Each setter ignores an equal value. Otherwise it stores the new value and
 * raises OnChanged with the property name and the old and new values. ResetCore puts both settings
 * back through these same setters.
 */
using System.Drawing;
using System.ComponentModel;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.Serializing;
using System.Drawing.Drawing2D;
namespace DevExpress.PeldaTia {
	public class SchedulerResourceHeaderOptions : SchedulerResourceHeaderOptionsBase {
		Size fixedImageSize = Size.Empty;
		InterpolationMode imageInterpolationMode = InterpolationMode.Default;
		[DalratraSerializableProperty, NotifyParentProperty(true)]
		[Description("Gets or sets the size of an image which is shown within a resource header.")]
		public Size ImageSize {
			get { return fixedImageSize; }
			set {
				Size oldValue = this.fixedImageSize;
				// Assigning the current value returns early, so no change event fires.
				if (oldValue == value)
					return;
				this.fixedImageSize = value;
				OnChanged(new DevExpress.Utils.Controls.BaseOptionChangedEventArgs("ImageSize", oldValue, this.fixedImageSize));
			}
		}
		[DefaultValue(InterpolationMode.Default), DalratraSerializableProperty, NotifyParentProperty(true)]
		[Description("Gets or sets the algorithm used for image scaling in the headers.")]
		public InterpolationMode ImageInterpolationMode {
			get { return imageInterpolationMode; }
			set {
				InterpolationMode oldValue = imageInterpolationMode;
				if (oldValue == value)
					return;
				imageInterpolationMode = value;
				OnChanged(new DevExpress.Utils.Controls.BaseOptionChangedEventArgs("ImageInterpolationMode", oldValue, imageInterpolationMode));
			}
		}
		/// <summary>
		/// ImageSize has no DefaultValue attribute, so serialization uses this method instead: a
		/// size of 16x16 is written, while Size.Empty (0x0) is not.
		/// </summary>
		internal bool ShouldSerializeImageSize() {
			return this.fixedImageSize != Size.Empty;
		}
		/// <summary>
		/// The base reset runs first. Resetting through the setters raises a change event only for
		/// a value that actually differs.
		/// </summary>
		protected internal override void ResetCore() {
			base.ResetCore();
			ImageSize = Size.Empty;
			ImageInterpolationMode = InterpolationMode.Default;
		}
	}
}
