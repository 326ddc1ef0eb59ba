// Stand-in for the SRDebugger options panel: lists SROptions.Current's entries by display name and
// sets a property or calls a method by that name. SROptions lives in the game, so it is found by reflection.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

public static class SRDebug
{
    /// <summary>Display names of the options, ordered by category, then sort priority.</summary>
    public static IReadOnlyList<string> Entries => Options().Select(o => o.Name).ToList();

    public static void Init()
    {
        Console.WriteLine("[SRDebug] options panel ready (" + Entries.Count + " entries)");
    }

    /// <summary>
    /// Calls the method with that display name, or sets the property to the value (converted to
    /// its type), or with no value reads it. Returns what it did.
    /// </summary>
    public static string Use(string displayName, string value = null)
    {
        MemberInfo t_member = Options().FirstOrDefault(o => o.Name == displayName).Member;
        if (t_member == null) return "no option \"" + displayName + "\"";
        object t_options = OptionsType().GetProperty("Current").GetValue(null);
        if (t_member is MethodInfo t_method)
        {
            t_method.Invoke(t_options, null);
            return displayName + " done";
        }
        var t_property = (PropertyInfo)t_member;
        if (value != null)
        {
            if (!t_property.CanWrite) return displayName + " cannot be set";
            Type t_type = t_property.PropertyType;
            t_property.SetValue(t_options, t_type.IsEnum ? Enum.Parse(t_type, value, true) : Convert.ChangeType(value, t_type, CultureInfo.InvariantCulture));
        }
        return displayName + " = " + Convert.ToString(t_property.GetValue(t_options), CultureInfo.InvariantCulture);
    }

    private static Type OptionsType() => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("SROptions")).FirstOrDefault(t => t != null);

    private static List<(string Name, MemberInfo Member)> Options()
    {
        Type t_type = OptionsType();
        if (t_type == null) return new List<(string, MemberInfo)>();
        return t_type.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Select(m => (Member: m, Name: (string)NestedAttributeField(t_type, m, "DisplayNameAttribute", "Name")))
            .Where(e => e.Name != null && (e.Member is PropertyInfo || e.Member is MethodInfo))
            .OrderBy(e => e.Member.GetCustomAttribute<CategoryAttribute>()?.Category, StringComparer.Ordinal)
            .ThenBy(e => (int?)NestedAttributeField(t_type, e.Member, "SortAttribute", "SortPriority") ?? 0)
            .ThenBy(e => e.Member is MethodInfo)
            .ThenBy(e => e.Member.MetadataToken)
            .Select(e => (e.Name, e.Member)).ToList();
    }

    /// <summary>Reads a field of an attribute type nested in SROptions, or null without that attribute.</summary>
    private static object NestedAttributeField(Type a_options, MemberInfo a_member, string a_attribute, string a_field)
    {
        object t_attribute = a_member.GetCustomAttributes().FirstOrDefault(a => a.GetType().DeclaringType == a_options && a.GetType().Name == a_attribute);
        return t_attribute?.GetType().GetField(a_field).GetValue(t_attribute);
    }
}
