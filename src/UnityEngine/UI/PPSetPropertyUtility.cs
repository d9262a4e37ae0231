/*
 * Assign-if-changed helpers: each writes newValue into the referenced variable and returns true
 * only when it differs from the current value. Otherwise it leaves the variable as it is and
 * returns false.
 */
namespace UnityEngine.UI {
    internal static class PPSetPropertyUtility {
        public static bool SetColor( ref Color currentValue, Color newValue ) {
            // Channels are compared exactly, with no tolerance.
            if( currentValue.r == newValue.r && currentValue.g == newValue.g && currentValue.b == newValue.b && currentValue.a == newValue.a ) {
                return false;
            }
            currentValue = newValue;
            return true;
        }
        public static bool SetStruct<T>( ref T currentValue, T newValue ) where T : struct {
            if( currentValue.Equals( newValue ) ) {
                return false;
            }
            currentValue = newValue;
            return true;
        }
        public static bool SetClass<T>( ref T currentValue, T newValue ) where T : class {
            // Two nulls count as equal, and a null current value with a non-null new one counts as
            // a change.
            if( ( currentValue == null && newValue == null ) || ( currentValue != null && currentValue.Equals( newValue ) ) ) {
                return false;
            }
            currentValue = newValue;
            return true;
        }
    }
}
