namespace DevExpress.PeldaTia.Drawing {
	#region YearViewIntermediateViewInfosCalculator
	/// <summary>
	/// Has no members.
	/// </summary>
	class YearViewIntermediateViewInfosCalculator {
	}
	#endregion
}
