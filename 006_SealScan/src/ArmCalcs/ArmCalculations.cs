/*
 * Declares a bindable class that has only a parameterless constructor and no other members.
 */
using SealScan.Models;
using System.Windows;
using System.Windows.Media.TextFormatting;
using System.Windows.Media.Media3D;
using System.Runtime.ExceptionServices;

namespace SealScan.ArmCalcs
{
	public class ArmCalculations : BindableBase
	{
		public ArmCalculations()
		{
		}
	}
}
