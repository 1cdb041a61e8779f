using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Yukon.Tests
{
    /// <summary>
    /// The program's window built as Program builds it, on a first start (no stored settings but
    /// those storeSettings sets), with the splash ended unless endSplash is false; taps, keys and
    /// menus reach it through its own handlers. Settings go to a registry in a temporary folder.
    /// While a board is open, a Windows Forms timer presses the first button of each message box
    /// (recording its text) and hands any other window the program opens to OnDialog.
    /// </summary>
    public class Board : IDisposable
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        static Board()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "yukon-tests-" + Guid.NewGuid()));
        }

        public YukonForm Form;
        public List<string> Messages = new List<string>();
        public Action<Form> OnDialog;
        Timer watcher = new Timer();
        List<Form> seen = new List<Form>();

        public Board(bool activated = true, Action storeSettings = null, bool endSplash = true)
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Northwind Games\Yukon", false);
            typeof(Settings).TypeInitializer.Invoke(null, null);
            if (storeSettings != null)
            {
                Settings.LoadSettings();
                storeSettings();
                Settings.SaveSettings();
                typeof(Settings).TypeInitializer.Invoke(null, null);
            }
            YukonForm.selectedBase = null;
            watcher.Interval = 50;
            watcher.Tick += Watch;
            watcher.Start();
            Form = new YukonForm();
            Form.Show();
            if (activated)
            {
                YukonForm.validRegistration = true;
                Form.EnableButtons(true);
            }
            if (endSplash) { Call("HideSplash"); }
            Paint();
        }

        void Watch(object sender, EventArgs e)
        {
            foreach (Form f in new ArrayList(Application.OpenForms))
            {
                if (f == Form || seen.Contains(f)) { continue; }
                seen.Add(f);
                FieldInfo text = f.GetType().GetField("msgbox_text", All);
                if (text != null)
                {
                    Messages.Add((string)text.GetValue(f));
                    ((Button[])f.GetType().GetField("buttons", All).GetValue(f))[0].PerformClick();
                }
                else if (OnDialog != null) { OnDialog(f); }
            }
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, All).GetValue(o);
        }

        public T Get<T>(string name) { return Field<T>(Form, name); }

        public object Call(string name, params object[] args)
        {
            return typeof(YukonForm).GetMethod(name, All).Invoke(Form, args);
        }

        public Tableau[] Tableaus { get { return Get<Tableau[]>("tableaus"); } }
        public Foundation[] Foundations { get { return Get<Foundation[]>("foundations"); } }
        public Stock Stock { get { return Get<Stock>("stock"); } }
        public Waste Waste { get { return Get<Waste>("waste"); } }
        public List<UndoItem> UndoStack { get { return Get<List<UndoItem>>("undoStack"); } }

        /// <summary>
        /// Lays the board out as a paint does, which places every card.
        /// </summary>
        public void Paint()
        {
            Form.Refresh();
            Application.DoEvents();
        }

        /// <summary>
        /// A tap near the top left corner of the card, the part of it that stays in sight.
        /// </summary>
        public void Tap(Card card) { TapAt(card.rect.X + 3, card.rect.Y + 3); }

        public void Tap(CardBase pile) { TapAt(pile.rect.X + pile.rect.Width / 2, pile.rect.Y + 3); }

        public void TapAt(int x, int boardY)
        {
            Mouse("OnMouseDown", x, boardY + YukonForm.yOfs);
            Mouse("OnMouseUp", x, boardY + YukonForm.yOfs);
            Paint();
        }

        public void Mouse(string handler, int x, int y)
        {
            typeof(Control).GetMethod(handler, All).Invoke(Form, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        /// <summary>
        /// A key the window's dialog handling leaves alone reaches its KeyDown handler.
        /// </summary>
        public void Key(Keys key)
        {
            if (!(bool)typeof(Control).GetMethod("ProcessDialogKey", All).Invoke(Form, new object[] { key }))
            {
                typeof(Control).GetMethod("OnKeyDown", All).Invoke(Form, new object[] { new KeyEventArgs(key) });
            }
            Paint();
        }

        public void Menu(string item)
        {
            Get<MenuItem>(item).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Replaces the pile's cards with the given ones.
        /// </summary>
        public void Lay(CardBase pile, params Card[] cards)
        {
            pile.cards.Clear();
            pile.cards.AddRange(cards);
            Paint();
        }

        public static Card C(Rank rank, Suit suit, bool faceUp = true)
        {
            return new Card(suit, rank, faceUp);
        }

        /// <summary>
        /// A foundation holding its suit from the Ace up to the given rank.
        /// </summary>
        public void Build(Foundation foundation, Suit suit, Rank top)
        {
            Lay(foundation, Enumerable.Range(0, (int)top + 1).Select(r => C((Rank)r, suit)).ToArray());
        }

        /// <summary>
        /// A toolbar button pressed as a tap does, which a disabled button ignores.
        /// </summary>
        public void Press(string button)
        {
            Control b = Get<Control>(button);
            if (b.Enabled) { typeof(Control).GetMethod("OnClick", All).Invoke(b, new object[] { EventArgs.Empty }); }
            Paint();
        }

        public void Dispose()
        {
            if (!Form.IsDisposed) { Call("HideSplash"); }
            foreach (string timer in new[] { "gameTimer", "hintTimer", "animationTimer" }) { Get<Timer>(timer).Enabled = false; }
            watcher.Stop();
            watcher.Dispose();
            Form.Dispose();
        }
    }
}
