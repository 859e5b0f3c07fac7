// UtilsLite.ICloneable is the one the entities clone through (CloneMe); System.ICloneable, visible
// here through "using System", is not meant.
global using ICloneable = UtilsLite.ICloneable;
// System.StringComparer is the one the entities compare through (StringComparer.OrdinalIgnoreCase).
global using StringComparer = System.StringComparer;
