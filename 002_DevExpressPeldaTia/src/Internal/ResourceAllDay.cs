namespace DevExpress.PeldaTia.Internal {
	#region ResourceAllDay
	/// <summary>The resource of the day view's all-day area: it shows the appointments of any resource.</summary>
	public static class ResourceAllDay {
		public static Resource Resource { get { return DevExpress.PeldaTia.Internal.Implementations.ResourceBase.Empty; } }
	}
	#endregion
}
