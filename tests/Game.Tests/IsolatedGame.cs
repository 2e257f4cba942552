using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

// One launch of the game in the test process, in its own load context so the game's static state starts fresh.
public class IsolatedGame
{
    // The comics' three pages turned on to the game scene; ReadComics first waits for them to show.
    public const string ToGame = "press ComicsController.OnNext;press ComicsController.OnNext;press ComicsController.OnNext;wait 2";
    public const string ReadComics = "wait 3;" + ToGame;

    readonly AssemblyLoadContext context;
    readonly IDisposable timeServer;
    readonly StringWriter output = new StringWriter();
    readonly dynamic commands;

    // timeOffset moves the time server's clock on, as coming back later does.
    public IsolatedGame(string save, double timeOffset = 0, Action<IsolatedGame> beforeLaunch = null)
    {
        timeServer = Serve(timeOffset);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", save);
        var folder = Path.GetDirectoryName(typeof(IsolatedGame).Assembly.Location);
        context = new GameContext(folder);
        using (context.EnterContextualReflection())
        {
            beforeLaunch?.Invoke(this);
            Type("Scenes").GetMethod("Launch").Invoke(null, null);
            commands = Activator.CreateInstance(Type("Commands"), (TextWriter) output);
        }
    }

    // A time server of our own, its clock moved on; the game asks it from now on.
    public static IDisposable Serve(double offset)
    {
        var port = Program.FreePort();
        Environment.SetEnvironmentVariable("TIME_SERVER_URL", "http://127.0.0.1:" + port);
        return TimeServerStandIn.TimeServer.Start(port, offset);
    }

    public Type Type(string name)
    {
        foreach (var assemblyName in new[] { "Example", "Game", "Stubs" })
        {
            var type = context.LoadFromAssemblyName(new AssemblyName(assemblyName)).GetType(name);
            if (type != null) return type;
        }
        throw new ArgumentException(name);
    }

    public dynamic Static(string typeName, string member)
    {
        var type = Type(typeName);
        var property = type.GetProperty(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
        return property != null ? property.GetValue(null) : type.GetField(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    public void SetStatic(string typeName, string member, object value)
    {
        var type = Type(typeName);
        var property = type.GetProperty(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
        if (property != null) property.SetValue(null, value);
        else type.GetField(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    }

    public dynamic Enum(string type, string value)
    {
        return System.Enum.Parse(Type(type), value);
    }

    public dynamic Resources()
    {
        return Static("PlayerData", "PlayerResourcesData");
    }

    public dynamic Progress()
    {
        return Static("PlayerData", "PlayerProgressData");
    }

    public dynamic Improvement(string type)
    {
        return Progress().GetImprovementData(Enum("TypeImprovement", type));
    }

    public dynamic Plugin()
    {
        return Static("Dordevel.DordevelLocator", "plugin");
    }

    public void Approve()
    {
        SetStatic("UnityEngine.Purchasing.StandInStore", "ApproveNextPurchase", true);
    }

    // Every tutorial scenario saved as passed.
    public void PassTutorialScenarios()
    {
        foreach (var scenario in System.Enum.GetValues(Type("TypeTutorialScenario")).Cast<object>().Skip(1))
        {
            Progress().SetTypeTutorialScenarioAsPass((dynamic) scenario);
        }
    }

    public void AddCat(int id, int region)
    {
        dynamic item = Activator.CreateInstance(Type("CatItem"));
        item.Id = id;
        item.IdRegion = region;
        Resources().AddNewCat(item);
    }

    // Components of a type on live objects, active ones only unless hidden ones are asked for too.
    public dynamic[] FindAll(string type, bool includeInactive = false)
    {
        var findAll = Type("UnityEngine.EngineLoop").GetMethod("FindAll").MakeGenericMethod(Type(type));
        return ((System.Collections.IEnumerable) findAll.Invoke(null, new object[] { includeInactive })).Cast<dynamic>().ToArray();
    }

    // A field of any access, declared on the object's type or a base type.
    public dynamic Field(object target, string name)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (field != null) return field.GetValue(target);
        }
        throw new ArgumentException(name);
    }

    public string Run(string lines)
    {
        var start = output.GetStringBuilder().Length;
        using (context.EnterContextualReflection())
        {
            foreach (var line in lines.Split(';'))
            {
                commands.Execute(line.Trim());
            }
        }
        return output.ToString().Substring(start);
    }

    public void Quit()
    {
        using (context.EnterContextualReflection())
        {
            commands.Quit();
        }
        timeServer.Dispose();
    }
}

// Loads the game's own assemblies afresh in each context (the default context has them too, through the references).
class GameContext : AssemblyLoadContext
{
    readonly string folder;

    public GameContext(string folder) : base("game-" + Guid.NewGuid().ToString("N"))
    {
        this.folder = folder;
    }

    protected override Assembly Load(AssemblyName name)
    {
        var path = Path.Combine(folder, name.Name + ".dll");
        return (name.Name == "Example" || name.Name == "Game" || name.Name == "Stubs" || name.Name == "System.Runtime.Serialization.Formatters") && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
    }
}
