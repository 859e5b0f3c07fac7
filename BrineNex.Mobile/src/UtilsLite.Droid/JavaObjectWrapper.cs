namespace UtilsLite.Droid
{
    /// <summary>
    /// Carries a .NET object where Android wants a Java object (an adapter's items); UnwrapAs gives
    /// the object back.
    /// </summary>
    public class JavaObjectWrapper : Java.Lang.Object
    {
        public JavaObjectWrapper(object instance)
        {
            Instance = instance;
        }

        public object Instance { get; }

        public override string ToString()
        {
            return Instance?.ToString() ?? string.Empty;
        }
    }
}
