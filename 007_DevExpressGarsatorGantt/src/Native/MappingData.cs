using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using System.Runtime.CompilerServices;
using DevExpress.Garsator.Gantt.Native;
using System.ComponentModel;
using DevExpress.Data;
using PropertyDescriptor = System.ComponentModel.PropertyDescriptor;
using TypeDescriptor = System.ComponentModel.TypeDescriptor;

namespace DevExpress.Garsator.Gantt.Native {
}
