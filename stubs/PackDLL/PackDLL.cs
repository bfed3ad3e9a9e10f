// Stands in for PackDLL, a helper library of the AnyThink demo: PackReflectionEntity<T>
// lists an object's public fields as name=value text (for logs).
using System.Reflection;
using System.Text;

namespace PackDLL.Data
{
    public static class ConvertData
    {
        public static class PackReflectionEntity<T>
        {
            /// <summary>"name=value" for each public instance field, joined with ", "; "null" for null.</summary>
            public static string GetEntityToString(T obj)
            {
                if (obj == null) return "null";
                var sb = new StringBuilder();
                foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (sb.Length > 0) sb.Append(", ");
                    object value = field.GetValue(obj);
                    sb.Append(field.Name).Append('=').Append(value == null ? "null" : value.ToString());
                }
                return sb.ToString();
            }
        }
    }
}
