/*
 * A named string setting that views can bind to.
 */
using CalvoMex.MVVM;

namespace CalvoMex.Data
{
    public class Setting : BindableBase
    {
        public string Name { get; }
        private string _value;
        public string Value { get { return _value; } set { SetValue(ref _value, value); } }

        public Setting(string name)
        {
            Name = name;
        }
        /// <summary>
        /// Assigns the field directly, so a value given here does not go through SetValue.
        /// </summary>
        public Setting(string name, string val)
        {
            Name = name;
            _value = val;
        }
    }
}
