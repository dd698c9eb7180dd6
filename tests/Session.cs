using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SolraDor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the program as its start command runs it: Program.Main on the program's thread,
/// with the WMI stand-in's state in a copy of stubs/bios.ini (or none). The test's thread is the
/// user: it waits for windows, acts on them on the program's thread, and answers its dialogs.
/// </summary>
sealed class Session : IDisposable
{
    public static readonly string Root = FindRoot();
    public static readonly string LogPath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WMIProviderGUI", "solrador.log");

    // Every run shares one program thread, as Windows Forms under Mono sends WM_QUIT to the
    // thread that first used it.
    static readonly BlockingCollection<Action> runs = new BlockingCollection<Action>();
    static Control ui;
    readonly ManualResetEvent ended = new ManualResetEvent(false);
    public readonly string Bios;
    public LoginForm Login { get; private set; }

    /// <param name="bios">edits the copy of the sample BIOS</param>
    /// <param name="noBios">no state file at all: the provider is not installed</param>
    public Session(Func<string, string> bios = null, bool noBios = false)
    {
        Bios = Path.Combine(Path.GetTempPath(), "bios-" + Guid.NewGuid().ToString("N") + ".ini");
        if (!noBios)
        {
            string text = File.ReadAllText(Path.Combine(Root, "stubs", "bios.ini"));
            File.WriteAllText(Bios, bios == null ? text : bios(text));
        }
        Environment.SetEnvironmentVariable("WMI_STANDIN_FILE", Bios);
        // Static state starts as in a new process.
        Program.AppForm = null;
        Program.LoginForm = null;
        WMIProvider.Disconnect();
        ui = ui ?? StartThread();
        MethodInfo main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
        runs.Add(() =>
        {
            main.Invoke(null, null);
            ended.Set();
        });
        Login = Wait(() => Program.LoginForm != null && Program.LoginForm.Visible ? Program.LoginForm : null);
    }

    public SolraDorForm Main => Program.AppForm;
    public bool Ended => ended.WaitOne(10000);

    /// <summary>Runs on the program's thread and waits for it.</summary>
    public void Do(Action action)
    {
        if (!ui.InvokeRequired)
        {
            action();
            return;
        }
        Exception failure = null;
        var done = new ManualResetEvent(false);
        Post(() => { try { action(); } catch (Exception e) { failure = e; } done.Set(); });
        if (!done.WaitOne(15000))
            throw new TimeoutException("The program's thread did not run the action");
        if (failure != null)
            throw new InvalidOperationException("On the program's thread: " + failure.Message, failure);
    }

    /// <summary>Runs on the program's thread without waiting: for what opens a modal dialog.</summary>
    public void Post(Action action) => ui.BeginInvoke(action);

    public static T Wait<T>(Func<T> probe, int ms = 15000) where T : class
    {
        DateTime end = DateTime.Now.AddMilliseconds(ms);
        while (DateTime.Now < end)
        {
            T found = probe();
            if (found != null)
                return found;
            Thread.Sleep(20);
        }
        throw new TimeoutException("Waited in vain for " + typeof(T).Name);
    }

    public static Form[] OpenForms()
    {
        while (true)
            try { return Application.OpenForms.Cast<Form>().ToArray(); }
            catch (InvalidOperationException) { }
    }

    /// <summary>The open dialog whose type has this name.</summary>
    public Form Dialog(string typeName) =>
        Wait(() => OpenForms().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible && !f.IsDisposed));

    /// <summary>Waits for a message box and gives its text.</summary>
    public string Message() => (string)Field(Dialog("MessageBoxForm"), "msgbox_text");

    /// <summary>Closes the open message box as if the button r was pressed.</summary>
    public void Answer(DialogResult r)
    {
        Form box = Dialog("MessageBoxForm");
        Do(() => box.DialogResult = r);
        Wait(() => box.Visible ? null : box);
    }

    /// <summary>Waits for a message box, presses r and gives its text.</summary>
    public string Answered(DialogResult r = DialogResult.OK)
    {
        string text = Message();
        Answer(r);
        return text;
    }

    public static T Find<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true)[0];

    public static object Field(object o, string name) =>
        o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    public static object Call(object o, string name, params object[] args) =>
        o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);

    public WMIConfig Config => (WMIConfig)Field(Main, "config");

    /// <summary>Login with "Config only" or "Local" and Connect; Local leaves the dialogs to the test.</summary>
    public void Connect(bool local)
    {
        Do(() => Find<RadioButton>(Login, local ? "radLocal" : "radConfigOnly").Checked = true);
        Post(() => Find<Button>(Login, "btnConnect").PerformClick());
    }

    /// <summary>Connects; Local answers the supervisor password prompt with the sample BIOS's one.</summary>
    public SolraDorForm Open(bool local)
    {
        Connect(local);
        if (local)
            EnterPassword("admin");
        return WaitMain();
    }

    /// <summary>Waits until the main window is shown and loaded.</summary>
    public SolraDorForm WaitMain()
    {
        Wait(() => Main != null && Main.Visible && !Login.Visible ? Main : null);
        Do(() => { });
        return Main;
    }

    public void EnterPassword(string password)
    {
        Form prompt = Dialog("SupervisorPasswordForm");
        Do(() => Find<TextBox>(prompt, "txtPass").Text = password);
        Post(() => Find<Button>(prompt, "btnOK").PerformClick());
    }

    /// <summary>Selects a category in the tree; gives the controls that it shows.</summary>
    public Dictionary<string, Control> Category(string name)
    {
        TreeView tree = Find<TreeView>(Main, "treeCategories");
        Do(() => tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == name));
        return Properties();
    }

    /// <summary>The controls that the properties panel shows, keyed by their property's name.</summary>
    public Dictionary<string, Control> Properties()
    {
        var shown = new Dictionary<string, Control>();
        Do(() =>
        {
            foreach (Control c in Find<TableLayoutPanel>(Main, "pnlProps").Controls)
                if (c.Tag is Property p)
                    shown[p.Name] = c;
        });
        return shown;
    }

    public string BiosValue(string key) => Value(Bios, key);

    /// <summary>A key's value in a BIOS state file.</summary>
    public static string Value(string file, string key) =>
        File.ReadAllLines(file).Select(l => l.Split(new[] { '=' }, 2)).First(kv => kv[0] == key)[1];

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("WMI_STANDIN_FILE", null);
        // A test that failed may leave dialogs open: cancel them before the program ends.
        for (int i = 0; i < 10 && !ended.WaitOne(0); i++)
        {
            Form dialog = OpenForms().FirstOrDefault(f => f.Modal && f.Visible);
            if (dialog == null)
                break;
            Do(() => dialog.DialogResult = DialogResult.Cancel);
            Thread.Sleep(100);
        }
        if (!ended.WaitOne(0))
            Post(Application.ExitThread);
        ended.WaitOne(5000);
        File.Delete(Bios);
        // Closing the main window closes the log, which is open once a process; reopen it.
        FieldInfo writer = typeof(LogFile).GetField("writer", BindingFlags.NonPublic | BindingFlags.Static);
        if (((StreamWriter)writer.GetValue(null)).BaseStream == null)
            writer.SetValue(null, new StreamWriter(new FileStream(LogPath, FileMode.Append)));
    }

    static Control StartThread()
    {
        Control invoker = null;
        var created = new ManualResetEvent(false);
        var thread = new Thread(() =>
        {
            invoker = new Control();
            invoker.CreateControl();
            created.Set();
            foreach (Action run in runs.GetConsumingEnumerable())
                run();
        }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        created.WaitOne();
        return invoker;
    }

    static string FindRoot()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs", "bios.ini")))
            dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
        return dir;
    }
}
