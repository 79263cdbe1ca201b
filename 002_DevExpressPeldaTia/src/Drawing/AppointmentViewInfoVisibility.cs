/*
 * Records, as one set of flag bits, the reasons an appointment box is hidden; each boolean
 * property reads or writes only its own bit, so several reasons can hold at once and clearing one
 * leaves the rest.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region AppointmentViewInfoVisibility
	/// <summary>The reasons an appointment box is hidden, as a set of AppointmentViewInfoVisibilitySet bits; visible when none is set.</summary>
	public class AppointmentViewInfoVisibility {
		AppointmentViewInfoVisibilitySet set;
		public AppointmentViewInfoVisibilitySet Set { get { return set; } }
		/// <summary>
		/// Compares the whole set with the Visible value rather than testing one bit, so any reason
		/// still set keeps the box hidden.
		/// </summary>
		public bool Visible { get { return set == AppointmentViewInfoVisibilitySet.Visible; } }
		public bool InvisibleTopResource { get { return Get(AppointmentViewInfoVisibilitySet.InvisibleTopResource); } set { Apply(AppointmentViewInfoVisibilitySet.InvisibleTopResource, value); } }
		public bool InvisibleBottomResource { get { return Get(AppointmentViewInfoVisibilitySet.InvisibleBottomResource); } set { Apply(AppointmentViewInfoVisibilitySet.InvisibleBottomResource, value); } }
		public bool InvisibleInterval { get { return Get(AppointmentViewInfoVisibilitySet.InvisibleInterval); } set { Apply(AppointmentViewInfoVisibilitySet.InvisibleInterval, value); } }
		public bool InvisibleMoreButton { get { return Get(AppointmentViewInfoVisibilitySet.InvisibleMoreButton); } set { Apply(AppointmentViewInfoVisibilitySet.InvisibleMoreButton, value); } }
		bool Get(AppointmentViewInfoVisibilitySet bit) {
			return (set & bit) != 0;
		}
		/// <summary>
		/// Setting ORs the bit in and clearing ANDs it out with its complement; other bits stay as
		/// they are, and setting an already set bit changes nothing.
		/// </summary>
		void Apply(AppointmentViewInfoVisibilitySet bit, bool value) {
			set = value ? set | bit : set & ~bit;
		}
	}
	#endregion
}
