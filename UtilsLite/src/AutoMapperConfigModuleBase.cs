namespace UtilsLite
{
    /// <summary>
    /// A module that registers object maps (AutoMapper's static Mapper) when run; the object mapper
    /// configuration finds these modules in the assemblies that carry them and runs each once.
    /// </summary>
    public abstract class AutoMapperConfigModuleBase : ModuleBase
    {
    }
}
