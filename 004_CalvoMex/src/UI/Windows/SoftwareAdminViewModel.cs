/*
 * Four licence owner fields, each a string property stored through BindableBase.SetValue so the
 * window's bindings follow edits.
 */
using CalvoMex.MVVM;

namespace CalvoMex.UI.Windows
{
    /// <summary>
    /// The licence owner fields SoftwareAdminWindow edits and shows.
    /// </summary>
    public class SoftwareAdminViewModel : BindableBase
    {
        private string _orgName;
        private string _userName;
        private string _email;
        private string _instancesNumberValue;

        public string OrgName { get => _orgName; set => SetValue(ref _orgName, value); }

        public string UserName { get => _userName; set => SetValue(ref _userName, value); }

        public string Email { get => _email; set => SetValue(ref _email, value); }

        /// <summary>
        /// The instance count is kept as text, as typed; nothing here parses it as a number.
        /// </summary>
        public string InstancesNumberValue { get => _instancesNumberValue; set => SetValue(ref _instancesNumberValue, value); }
    }
}
