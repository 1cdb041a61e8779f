/*
 * Tests the score clock: the elapsed clock starts only at the first move, and time-attack mode
 * counts down from the best Yukon time, changes colour as time runs out and ends the game at zero.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Yukon.Tests
{
    public class ClockTests
    {
        /// <summary>
        /// Moves the start time back by the given seconds and fires one tick, so the label shows
        /// that much play without waiting.
        /// </summary>
        static void Run(Board board, int seconds)
        {
            typeof(YukonForm).GetField("startTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(board.Form, DateTime.Now - TimeSpan.FromSeconds(seconds));
            board.Call("gameTimer_Tick", null, null);
        }

        [Fact]
        public void BestTimeCountsUpFromTheFirstMove()
        {
            using (Board board = new Board())
            {
                Settings.keepScore = true;
                board.Press("btnDeal");
                Label score = board.Get<Label>("lblScore");
                Assert.Equal("00:00", score.Text);
                Assert.False(board.Get<Timer>("gameTimer").Enabled);
                // The clock stays off after a deal until this tap, the first move.
                board.TapAt(120, 260);
                Assert.True(board.Get<Timer>("gameTimer").Enabled);
                Run(board, 65);
                Assert.StartsWith("01:05", score.Text);
            }
        }

        static void TimeAttack()
        {
            Settings.scoreType = ScoreType.TimeAttack;
            // Only the minutes and seconds of this best time are shown, so the countdown starts at
            // 02:00.
            Settings.yukonHighScores[0] = "02:00.5000000 w/Hints";
        }

        [Fact]
        public void TimeAttackCountsDownFromTheBestTimeFadingToRedAndLosesAtZero()
        {
            using (Board board = new Board(true, TimeAttack))
            {
                Settings.keepScore = true;
                board.Press("btnDeal");
                Label score = board.Get<Label>("lblScore");
                Assert.Equal("02:00", score.Text);
                Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), score.ForeColor.ToArgb());
                board.TapAt(120, 260);
                Run(board, 60);
                Assert.StartsWith("00:59", score.Text);
                // Green with two minutes left, yellow with 59 seconds left.
                Assert.Equal(Color.FromArgb(255, 255, 0).ToArgb(), score.ForeColor.ToArgb());
                // Selects a card, so the test can see that the loss clears the selection.
                board.Tap(board.Tableaus[1].cards[5]);
                Run(board, 120);
                Assert.Equal(new[] { "Time has expired!\r\n\r\nYou lose." }, board.Messages);
                Assert.False(board.Get<Timer>("gameTimer").Enabled);
                Assert.Equal("02:00", score.Text);
                Assert.False(board.Tableaus[1].selected);

                // With no best time, the countdown starts from 59:59.
                Settings.yukonHighScores[0] = "";
                board.Press("btnDeal");
                Assert.Equal("59:59", score.Text);
            }
        }
    }
}
