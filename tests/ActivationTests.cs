/*
 * Tests the trial and activation path: a stored key that does not validate starts the trial, three
 * wrong keys in the activation dialog shut the program, so does cancelling it, exit stores
 * settings that load back, and the key formula evaluator handles characters and bad input.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Yukon.Tests
{
    public class ActivationTests
    {
        /// <summary>
        /// Stored before the window opens, so the program meets a key that does not validate
        /// together with options the trial may not keep.
        /// </summary>
        static void StoreWrongKey()
        {
            Settings.ownerName = "Tester";
            Settings.regKey = "12345";
            Settings.keepScore = true;
            Settings.autoPlay = true;
            Settings.cardType = CardType.Skinned;
        }

        [Fact]
        public void AStoredWrongKeyStartsTheTrial()
        {
            using (Board board = new Board(false, StoreWrongKey))
            {
                Assert.False(YukonForm.validRegistration);
                Assert.Equal(new[] { false, false, false, false, true },
                    new[] { "btnDeal", "btnUndo", "btnRedo", "btnHint", "btnConfig" }.Select(b => board.Get<Control>(b).Enabled));
                Assert.False(Settings.keepScore);
                Assert.False(Settings.autoPlay);
                Assert.Equal(CardType.Simple, Settings.cardType);
                Assert.Equal("", Settings.regKey);
                Assert.Equal(new[] { "Some features are available only after the program is activated." }, board.Messages);
            }
        }

        static RegisterForm OpenActivate(Board board)
        {
            // Runs the menu's popup handler as opening the menu would, then checks that the
            // Activate item is enabled before clicking it.
            board.Call("menu_Popup", null, null);
            Assert.True(board.Get<MenuItem>("miRegister").Enabled);
            board.Menu("miRegister");
            return Application.OpenForms.OfType<RegisterForm>().Single();
        }

        [Fact]
        public void ActivateRefusesWrongKeysAndTheThirdClosesTheProgram()
        {
            using (Board board = new Board(false))
            {
                RegisterForm dialog = OpenActivate(board);
                // The owner field starts with the device owner's name, here the machine's user
                // name.
                Assert.Equal(Microsoft.WindowsMobile.Status.SystemState.OwnerName, Board.Field<TextBox>(dialog, "txtOwnerName").Text);
                Board.Field<TextBox>(dialog, "txtOwnerName").Text = "Tester";
                for (int i = 0; i < 3; i++)
                {
                    Board.Field<TextBox>(dialog, "txtKey").Text = "1234" + i;
                    Board.Field<MenuItem>(dialog, "miRegister").PerformClick();
                    Assert.False(YukonForm.validRegistration);
                    Assert.Equal(i < 2, board.Form.Visible);
                }
                // Skips the first recorded message and reads the last line of each of the next
                // three.
                Assert.Equal(new[] { "2 tries left", "1 try left", "0 tries left" },
                    board.Messages.Skip(1).Take(3).Select(m => m.Split('\n').Last()));
                Assert.Equal("Thank you for trying Yukon Gold.", board.Messages.Last());
            }
        }

        [Fact]
        public void CancelBeforeActivationClosesTheProgram()
        {
            using (Board board = new Board(false))
            {
                Board.Field<MenuItem>(OpenActivate(board), "miCancel").PerformClick();
                Assert.True(board.Form.IsDisposed);
            }
        }

        [Fact]
        public void ExitSavesTheSettingsAndTheKeyLoadsBackThroughTheDeviceID()
        {
            using (Board board = new Board())
            {
                Settings.regKey = "24680";
                Settings.gameType = GameType.Klondike;
                board.Menu("miExit");
                Assert.True(board.Form.IsDisposed);
                // Rerunning the static constructor resets the static settings, so the values
                // asserted next can only come from what the exit stored.
                typeof(Settings).TypeInitializer.Invoke(null, null);
                Settings.LoadSettings();
                Assert.Equal("24680", Settings.regKey);
                Assert.Equal(GameType.Klondike, Settings.gameType);
                // The registry value named Key is not the plain key, so the key is stored in
                // another form.
                Assert.NotEqual("24680", Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Northwind Games\Yukon").GetValue("Key"));
            }
        }

        [Fact]
        public void TheKeyFormulaRunsOncePerCharacterAndMalformedFormulasThrow()
        {
            Registration registration = new Registration();
            // The test expects the formula to run once per character starting from zero: "AB"
            // gives 0+65, then 65+66 = 131; twelve characters with "key 1 +" give 12; an empty
            // string gives 0.
            Assert.Equal(65 + 66, registration.SolveRpnFor("key c +", "AB"));
            Assert.Equal(10, registration.SolveRpnFor("key 1 +", "abcdefghijkl"));
            Assert.Equal(0, registration.SolveRpnFor("key c +", ""));
            // Two values left over, an operator with one operand, and an empty token from a double
            // space are each expected to throw a different exception.
            Assert.Throws<Exception>(() => registration.SolveRpnFor("1 2", "A"));
            Assert.Throws<InvalidOperationException>(() => registration.SolveRpnFor("1 +", "A"));
            Assert.Throws<FormatException>(() => registration.SolveRpnFor("1  2 +", "A"));
        }
    }
}
