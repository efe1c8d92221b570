/*
 * Scans the program's source tree for every property it reads from the Language and
 * TelrotroStrings resource classes and checks each resolves to real text. Placeholders in
 * formatted strings and names built at run time, such as channel names and colour preset keys, are
 * checked separately.
 */
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using IxroTra.Code;
using IxroTra.Resources;
using IxroTra.Ui.Components.Settings;
using Xunit;

namespace IxroTra.Tests;

public class ResourceTests
{
    [Fact]
    public void EveryKeyTheProgramReadsResolves()
    {
        // The caller's file path is tests/IxroTra.Tests/ResourceTests.cs, so two levels up plus
        // "src" is the source root.
        var src = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ThisFile())!, "..", "..", "src"));
        var flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        var missing = new List<string>();
        var read = 0;
        foreach (var file in Directory.EnumerateFiles(src, "*.cs", SearchOption.AllDirectories))
        {
            // Generated designer files and build output under obj are skipped.
            if (file.EndsWith(".Designer.cs") || file.Contains($"{Path.DirectorySeparatorChar}obj{Path.DirectorySeparatorChar}"))
                continue;
            // The settings code also reaches the classes through the aliases S and Strings.
            foreach (Match m in Regex.Matches(File.ReadAllText(file), @"\b(Language|TelrotroStrings|S|Strings)\.(\w+)\b"))
            {
                var name = m.Groups[2].Value;
                // Only the Language prefix maps to Language; TelrotroStrings and both aliases map
                // to TelrotroStrings.
                var owner = m.Groups[1].Value == "Language" ? typeof(Language) : typeof(TelrotroStrings);
                var property = owner.GetProperty(name, flags);
                // Names that are not string properties, such as ResourceManager or any method, are
                // skipped.
                if (property?.PropertyType != typeof(string))
                    continue;
                read++;
                var value = (string?)property.GetValue(null);
                // A value that is empty or just repeats its key counts as missing.
                if (string.IsNullOrEmpty(value) || value == name)
                    missing.Add($"{owner.Name}.{name}");
            }
        }

        // More than 300 reads shows the scan actually found the source files.
        Assert.True(read > 300);
        Assert.Empty(missing.Distinct());
        // A string the program fills in keeps its place for the value.
        Assert.Equal("IxroTra settings", string.Format(Language.Settings_Title, "IxroTra"));
        Assert.Equal("Custom (3)", string.Format(TelrotroStrings.Settings_Theme_Custom, 3));

        // Names built at run time: channel names and colour preset labels.
        var texts = Language.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true)!
            .Cast<DictionaryEntry>().Select(e => (string)e.Value!).ToHashSet();
        Assert.All(Enum.GetValues<ChatType>(), type => Assert.Contains(type.Name(), texts));
        Assert.All(ChatColourPresets.All, p => Assert.NotNull(TelrotroStrings.ResourceManager.GetString(p.Preset.LocalizationKey)));
    }

    private static string ThisFile([CallerFilePath] string path = "") => path;
}
