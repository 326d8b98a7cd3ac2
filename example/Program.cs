// The start: does the engine's part for the game's scripts. It registers the scene and prefab
// layouts, loads MainUI, runs frames and turns each typed line into what a player does:
//   Type.Method [arg]   press the button wired to that handler on the newest active Type
//   Type.member value   set a field or property (a Slider field sets its value; statics too)
//   wait SECONDS        run frames for that long
//   show                print the screen in words
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static readonly Assembly[] assemblies = { typeof(GameController).Assembly, typeof(Engine).Assembly };

    public static void Main()
    {
        Layouts.Register();
        SceneManager.LoadScene("MainUI");
        Engine.Run(0.1f);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Command(line);
        }
    }

    /// <summary>Runs one typed command, then one frame.</summary>
    public static void Command(string line)
    {
        var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (words.Length == 0) return;
        try
        {
            if (words[0] == "wait") Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            else if (words[0] == "show") Show();
            else Press(words[0], words.Length > 1 ? words[1] : null);
        }
        catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        catch (Exception e) { Console.WriteLine("Error: " + e.Message); }
        Engine.Frame();
    }

    static void Press(string target, string value)
    {
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, Math.Max(dot, 0)), memberName = target.Substring(dot + 1);
        var type = assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == typeName)
            ?? throw new ArgumentException("unknown command: " + target);
        var member = type.GetMember(memberName, BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
            .FirstOrDefault(m => !(m is MethodInfo method) || method.GetParameters().Length == (value == null ? 0 : 1))
            ?? throw new ArgumentException("no " + memberName + " on " + typeName);
        bool isStatic = member is MethodInfo mi ? mi.IsStatic : member is FieldInfo fi ? fi.IsStatic : ((PropertyInfo)member).GetMethod.IsStatic;
        object obj = isStatic ? null : Newest(type) ?? throw new ArgumentException("no active " + typeName + " on screen");
        switch (member)
        {
            case MethodInfo method:
                var parameters = method.GetParameters();
                method.Invoke(obj, parameters.Length == 0 ? null : new[] { Parse(value, parameters[0].ParameterType) });
                break;
            case FieldInfo field when field.FieldType == typeof(Slider):
                ((Slider)field.GetValue(obj)).value = (float)Parse(value, typeof(float));
                break;
            case FieldInfo field:
                field.SetValue(obj, Parse(value, field.FieldType));
                break;
            case PropertyInfo property:
                property.SetValue(obj, Parse(value, property.PropertyType));
                break;
        }
    }

    /// <summary>The newest active component of that type: the panel on top.</summary>
    public static Component Newest(Type type) =>
        Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Component>()).LastOrDefault(type.IsInstanceOfType);

    static object Parse(string value, Type type) =>
        type.IsEnum ? Enum.Parse(type, value, true) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

    /// <summary>The scene, then each active object with its text, slider value, sprite or position.</summary>
    static void Show()
    {
        Console.WriteLine("Scene: " + Engine.scene);
        foreach (var go in Engine.Objects.Where(g => g.activeInHierarchy))
        {
            int depth = 1;
            for (var t = go.transform.parent; t != null; t = t.parent) depth++;
            string line = new string(' ', 2 * depth) + go.name;
            var label = go.GetComponent<Text>();
            var slider = go.GetComponent<Slider>();
            var image = go.GetComponent<Image>();
            if (label != null) line += ": \"" + label.text + "\"";
            else if (slider != null) line += ": " + slider.value;
            else if (image != null && image.sprite != null) line += ": " + image.sprite.name;
            else if (!go.transform.position.Equals(default(Vector3))) line += " at " + go.transform.position;
            Console.WriteLine(line);
        }
    }
}
