/*
 * Runs the game from typed commands, standing in for the Unity engine and the player. Main
 * registers the scene builders and wraps each one so that every scene load is printed first. It
 * then subscribes Print to every notification type and loads PickPlayer. After that it reads
 * standard input a line at a time, and Command acts on each line through GameObject.Find,
 * UICamera.Click, the Input and Application fields, and Engine.Step. Show uses reflection to print
 * one object's public state.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Does the engine's part: loads "PickPlayer", then reads one typed command a line and prints each
// level load and each notification posted.
public static class Program {
    public static void Main() {
        // The invariant culture makes float.Parse expect a dot and makes printed floats use one,
        // whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        // The keys are copied first because the loop writes back into the same dictionary.
        foreach (string scene in Engine.Scenes.Keys.ToArray()) {
            // The original builder is captured in a local, so each wrapper calls it and not itself
            // through the dictionary.
            Action build = Engine.Scenes[scene];
            Engine.Scenes[scene] = () => {
                Console.WriteLine("scene " + scene);
                build();
            };
        }
        // TotalNotifications is the length of NotificationCenter's listener array, so adding a
        // listener for it would index past the end.
        foreach (NotificationType type in Enum.GetValues<NotificationType>().Where(t => t != NotificationType.TotalNotifications)) {
            NotificationCenter.defaultCenter.addListener(Print, type);
        }
        // Load also steps one frame, so PickPlayer is built and its Start methods have run before
        // the first command is read.
        Scenes.Load("PickPlayer");
        string line;
        while ((line = Console.ReadLine()) != null) {
            // The line splits into at most two parts, so the argument keeps inner spaces. For
            // example, " click  Go1 " gives "click" and "Go1".
            string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (words.Length > 0) {
                try {
                    Command(words[0], words.Length > 1 ? words[1] : "");
                } catch (Exception e) when (e is FormatException || e is ArgumentException) {
                    Console.WriteLine("bad value: " + line);
                }
            }
        }
    }

    private static void Command(string command, string argument) {
        // The lookup runs for every command, but only click and show use its result.
        GameObject target = GameObject.Find(argument);
        if (command == "load") {
            if (Engine.Scenes.ContainsKey(argument)) {
                Scenes.Load(argument);
            } else {
                Console.WriteLine("no scene " + argument);
            }
        } else if (command == "click" || command == "show") {
            if (target == null) {
                Console.WriteLine("no active object " + argument);
            } else if (command == "click") {
                UICamera.Click(target);
            } else {
                Show(target);
            }
        } else if (command == "touch") {
            // "on" means one touch; any other argument means none.
            Input.touchCount = argument == "on" ? 1 : 0;
        } else if (command == "tilt") {
            // Only the x axis gets the tilt.
            Input.acceleration = new Vector3(float.Parse(argument), 0f, 0f);
        } else if (command == "platform") {
            Application.platform = Enum.Parse<RuntimePlatform>(argument);
        } else if (command == "run") {
            // The seconds become 60 steps each. For example, "run 1.5" gives Math.Round(90) = 90
            // steps of 1/60 s; zero or a negative gives none.
            for (int i = 0; i < Math.Round(float.Parse(argument) * 60); i++) {
                Engine.Step(1f / 60f);
            }
        } else {
            Console.WriteLine("unknown command " + command);
        }
    }

    private static void Print(Notification note) {
        // A plain Notification has no value, so the empty string plus TrimEnd prints only "note "
        // and its type.
        object value = note is BoolNotification b ? b.varBool : note is FloatNotification f ? f.varFloat
                     : note is IntNotification i ? i.varInt : note is Vector3Notification v ? v.varVector3 : (object)"";
        Console.WriteLine(("note " + note.type + " " + value).TrimEnd());
    }

    private static void Show(GameObject target) {
        Console.WriteLine(target.name + ": active " + target.activeSelf + ", position " + target.transform.position);
        // DeclaredOnly lists only members of the component's own class, so a UISprite shows
        // spriteName but not the alpha it inherits from UIWidget.
        const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        foreach (Component component in target.GetComponents<Component>()) {
            Type type = component.GetType();
            foreach (FieldInfo field in type.GetFields(flags)) {
                Console.WriteLine("  " + type.Name + "." + field.Name + " = " + Text(field.GetValue(component)));
            }
            // Indexers are skipped because GetValue without index arguments can't read them.
            foreach (PropertyInfo property in type.GetProperties(flags).Where(p => p.GetIndexParameters().Length == 0)) {
                Console.WriteLine("  " + type.Name + "." + property.Name + " = " + Text(property.GetValue(component)));
            }
        }
    }

    private static string Text(object value) {
        // Arrays print element by element inside brackets; a null value prints as an empty string.
        return value is Array items ? "[" + string.Join(", ", items.Cast<object>()) + "]" : value + "";
    }
}
