// The player's part: reads typed commands (touches, keys, waits) and passes them on to the running game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Commands
{
    public int FramesAfterCommand = 10;
    public int DragSteps = 5;

    private readonly TextWriter output;

    public Commands(TextWriter output)
    {
        this.output = output;
    }

    public bool Finished { get; private set; }

    // Runs one command line; returns false once the program should end.
    public bool Execute(string line)
    {
        var words = line.Trim().Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return !Finished;
        }
        try
        {
            switch (words[0])
            {
                case "wait":
                    EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                    break;
                case "drag":
                    Drag(words[1], int.Parse(words[2]), words[3], int.Parse(words[4]));
                    break;
                case "press":
                    Press(words[1], words.Skip(2).ToArray());
                    break;
                case "pause":
                    EngineLoop.Broadcast("OnApplicationPause", true);
                    EngineLoop.Broadcast("OnApplicationFocus", false);
                    break;
                case "resume":
                    EngineLoop.Broadcast("OnApplicationFocus", true);
                    EngineLoop.Broadcast("OnApplicationPause", false);
                    break;
                case "back":
                    EngineLoop.PressKey(KeyCode.Escape);
                    EngineLoop.Frame();
                    break;
                case "show":
                    Show();
                    return !Finished;
                case "quit":
                    Quit();
                    return false;
                default:
                    output.WriteLine("unknown command: " + words[0]);
                    return !Finished;
            }
        }
        catch (TargetInvocationException e)
        {
            output.WriteLine("error: " + e.InnerException);
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException
                                  || e is InvalidOperationException || e is MissingMethodException
                                  || e is InvalidCastException || e is OverflowException)
        {
            output.WriteLine("error: " + e.Message);
            return !Finished;
        }
        for (var i = 0; i < FramesAfterCommand && !EngineLoop.IsQuitting; i++)
        {
            EngineLoop.Frame();
        }
        if (EngineLoop.IsQuitting)
        {
            Quit();
        }
        return !Finished;
    }

    // The app loses focus as a phone's does when it is left (the game saves), and the program ends.
    public void Quit()
    {
        if (Finished)
        {
            return;
        }
        EngineLoop.Broadcast("OnApplicationFocus", false);
        EngineLoop.Broadcast("OnApplicationPause", true);
        Finished = true;
        output.WriteLine("bye");
    }

    public static Type FindType(string name)
    {
        foreach (var assembly in new[] { typeof(MainGameController).Assembly, typeof(MonoBehaviour).Assembly })
        {
            var type = assembly.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
            if (type != null)
            {
                return type;
            }
        }
        throw new ArgumentException("no type " + name);
    }

    // Active objects carrying a component of that type, in creation order, each once.
    public static List<GameObject> FindObjects(string typeName)
    {
        var type = FindType(typeName);
        var findAll = typeof(EngineLoop).GetMethod("FindAll").MakeGenericMethod(type);
        var found = (System.Collections.IEnumerable) findAll.Invoke(null, new object[] { false });
        var objects = new List<GameObject>();
        foreach (Component component in found)
        {
            if (component != null && component.gameObject.activeInHierarchy && !objects.Contains(component.gameObject))
            {
                objects.Add(component.gameObject);
            }
        }
        return objects;
    }

    public static GameObject FindObject(string typeName, int number)
    {
        var objects = FindObjects(typeName);
        if (number < 1 || number > objects.Count)
        {
            throw new ArgumentException("no " + typeName + " " + number + " (" + objects.Count + " active)");
        }
        return objects[number - 1];
    }

    // A touch reaches a world object only through its enabled collider, as the physics raycaster finds it.
    static GameObject Touchable(GameObject go)
    {
        var collider = go.GetComponent<Collider2D>();
        if (collider != null && !collider.enabled)
        {
            throw new InvalidOperationException(go.name + " can't be touched now (its collider is off)");
        }
        return go;
    }

    static Vector3 ScreenPoint(GameObject go)
    {
        return Camera.main.WorldToScreenPoint(go.transform.position);
    }

    public void Tap(string typeName, int number)
    {
        var go = Touchable(FindObject(typeName, number));
        var position = ScreenPoint(go);
        EngineLoop.MousePosition = position;
        var handlers = go.GetComponents<IPointerClickHandler>();
        if (handlers.Length == 0 && go.GetComponent<Button>() != null)
        {
            go.GetComponent<Button>().onClick.Invoke();
            return;
        }
        var eventData = new PointerEventData(null) { position = position, pressPosition = position };
        foreach (var handler in handlers)
        {
            handler.OnPointerClick(eventData);
        }
    }

    public void Drag(string fromType, int fromNumber, string toType, int toNumber)
    {
        var from = Touchable(FindObject(fromType, fromNumber));
        var to = FindObject(toType, toNumber);
        var start = ScreenPoint(from);
        var end = ScreenPoint(to);
        EngineLoop.MousePosition = start;
        var eventData = new PointerEventData(null) { position = start, pressPosition = start, pointerDrag = from };
        foreach (var handler in from.GetComponents<IBeginDragHandler>())
        {
            handler.OnBeginDrag(eventData);
        }
        EngineLoop.Frame();
        var last = start;
        for (var step = 1; step <= DragSteps && eventData.pointerDrag == from; step++)
        {
            var position = Vector3.Lerp(start, end, (float) step / DragSteps);
            EngineLoop.MousePosition = position;
            eventData.position = position;
            eventData.delta = position - last;
            last = position;
            foreach (var handler in from.GetComponents<IDragHandler>())
            {
                handler.OnDrag(eventData);
            }
            EngineLoop.Frame();
        }
        if (eventData.pointerDrag == from)
        {
            foreach (var handler in from.GetComponents<IEndDragHandler>())
            {
                handler.OnEndDrag(eventData);
            }
        }
    }

    // One word a parameter; a last string parameter takes the rest of the line.
    public void Press(string target, string[] words)
    {
        var dot = target.LastIndexOf('.');
        if (dot < 0)
        {
            throw new ArgumentException("press TYPE.METHOD [ARG...]");
        }
        var typeName = target.Substring(0, dot);
        var methodName = target.Substring(dot + 1);
        var number = 1;
        var bracket = typeName.IndexOf('[');
        if (bracket > 0 && typeName.EndsWith("]"))
        {
            number = int.Parse(typeName.Substring(bracket + 1, typeName.Length - bracket - 2));
            typeName = typeName.Substring(0, bracket);
        }
        var type = FindType(typeName);
        var go = FindObject(typeName, number);
        var component = go.GetComponents(type).First();
        var methods = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .Where(x => x.Name == methodName && Fits(x.GetParameters(), words.Length))
            .OrderBy(x => Math.Abs(x.GetParameters().Length - words.Length)).ToArray();
        if (methods.Length == 0)
        {
            throw new MissingMethodException(type.Name + "." + methodName);
        }
        var method = methods[0];
        var parameters = method.GetParameters();
        var args = new object[parameters.Length];
        for (var i = 0; i < parameters.Length; i++)
        {
            var rest = i == parameters.Length - 1 && words.Length > parameters.Length;
            args[i] = i >= words.Length ? parameters[i].DefaultValue
                : ParseArgument(rest ? string.Join(" ", words.Skip(i)) : words[i], parameters[i].ParameterType);
        }
        var result = method.Invoke(component, args);
        if (method.ReturnType != typeof(void))
        {
            output.WriteLine(methodName + " = " + result);
        }
    }

    static bool Fits(ParameterInfo[] parameters, int count)
    {
        return count == parameters.Length
            || count > parameters.Length && parameters.Length > 0 && parameters[parameters.Length - 1].ParameterType == typeof(string)
            || count < parameters.Length && parameters.Skip(count).All(x => x.IsOptional);
    }

    static object ParseArgument(string text, Type type)
    {
        if (type == typeof(string))
        {
            return text;
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, text);
        }
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    public void Show()
    {
        output.WriteLine(string.Join(Environment.NewLine, Screen()));
    }

    // What the screen holds, a line each.
    public static List<string> Screen()
    {
        var lines = new List<string>();
        var resources = PlayerData.PlayerResourcesData;
        if (resources != null)
        {
            lines.Add(string.Format(CultureInfo.InvariantCulture, "coins: {0:0.##}  diamonds: {1}", resources.Coins, resources.Diamonds));
            lines.Add("region: " + PlayerData.ActualRegion);
        }
        var cats = EngineLoop.FindAll<Cat>().Where(x => x.gameObject.activeInHierarchy).ToList();
        var creatures = cats.GroupBy(x => x.GetId).OrderBy(x => x.Key).Select(x => "kind " + x.Key + " x" + x.Count());
        lines.Add("creatures: " + string.Join(", ", creatures));
        lines.Add("creature order (Cat N): " + string.Join(" ", cats.Select((x, i) => (i + 1) + "=kind " + x.GetId)));
        lines.Add("capsules: " + EngineLoop.FindAll<Capsule>().Count(x => x.gameObject.activeInHierarchy));
        var popups = EngineLoop.FindAll<BasePopup>().Where(x => x.gameObject.activeInHierarchy)
            .Select(x => x.GetType().Name + " (" + x.gameObject.name.Replace("(Clone)", "") + ")");
        lines.Add("popups: " + string.Join(", ", popups));
        foreach (var text in EngineLoop.FindAll<Text>())
        {
            if (text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text)
                && text.transform.lossyScale.x != 0 && text.transform.lossyScale.y != 0)
            {
                lines.Add("text " + text.gameObject.name + ": " + text.text.Replace("\n", " | "));
            }
        }
        return lines;
    }
}
