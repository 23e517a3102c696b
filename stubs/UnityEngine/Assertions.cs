// Stand-in for UnityEngine.Assertions: a failed assertion throws, as in a development build.
namespace UnityEngine.Assertions
{
    public class AssertionException : System.Exception { public AssertionException(string message) : base(message) { } }
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null) { if (!condition) throw new AssertionException(message ?? "Value was False"); }
        public static void IsFalse(bool condition, string message = null) { IsTrue(!condition, message ?? "Value was True"); }
        public static void IsNotNull(object value, string message = null) { IsTrue(!(value == null || (value is Object o && o == null)), message ?? "Value was Null"); }
        public static void IsNull(object value, string message = null) { IsTrue(value == null || (value is Object o && o == null), message ?? "Value was not Null"); }
        public static void AreEqual<T>(T expected, T actual, string message = null) { IsTrue(Equals(expected, actual), message ?? "Values are not equal"); }
        public static void AreNotEqual<T>(T expected, T actual, string message = null) { IsTrue(!Equals(expected, actual), message ?? "Values are equal"); }
    }
}
