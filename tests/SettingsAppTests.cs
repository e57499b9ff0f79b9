/*
 * Exercises the touch-screen settings app from outside: the presenter's four-point calibration and
 * offset fit, the path a hardware ID and setting pockets take from agent messages into the main
 * window's controls and back as requested values, the test button's double-click pairing, and the
 * app's region argument. Each window is built with a null argument. Private fields, handlers and
 * types are reached through reflection with the Any flags.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IXVEVO.TALSALIA.TS.ClientIPC;
using IXVEVO.TALSALIA.TS.CMN;
using IXVEVO.TALSALIA.TS.USR;
using TSSettingApp;
using Xunit;

// the windows of the agent and the settings app are built one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IXVEVO.TALSALIA.Tests
{
    public class SettingsAppTests
    {
        /// <summary>
        /// Lets the reflection below reach private as well as public instance members.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Reads a field by name from the owner's runtime type, whatever its access; a wrong name
        /// leaves GetField with null, so the test fails with a NullReferenceException rather than
        /// an assertion.
        /// </summary>
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Any).GetValue(owner);
        }

        [Fact]
        public void CalibrationWalksTheFourTargetsAndCountsOneTouchEach()
        {
            using (MainWindow window = new MainWindow(null))
            {
                TSSettingPresenter presenter = new TSSettingPresenter(window);
                presenter.NumberOfPoints = 4;

                // targets start at a sixth of the width and an eighth of the height, four times that apart
                Point target = presenter.SetInitialTouchInfo(new Size(1200, 800), new Size(40, 40));
                Assert.Equal(new Point(200, 100), target);
                // With a 40 by 40 target, a touch 20 past its corner on each axis is a hit, while
                // one 50 across is not.
                Assert.True(presenter.IsTouchValid(new Point(220, 120)));
                Assert.False(presenter.IsTouchValid(new Point(250, 120)));
                // IsTouchNotValid flags touches well away from the target, to its right or its
                // left, and not a touch on it.
                Assert.True(presenter.IsTouchNotValid(new Point(600, 300)));
                Assert.True(presenter.IsTouchNotValid(new Point(100, 300)));
                Assert.False(presenter.IsTouchNotValid(new Point(220, 120)));

                // 200 + 4 × 200 = 1000 across and 100 + 4 × 100 = 500 down give the other three
                // corners.
                Point[] expected = { new Point(1000, 100), new Point(1000, 500), new Point(200, 500) };
                foreach (Point next in expected)
                {
                    // Each touch lands 21 across and 19 down from the target's corner, inside its
                    // 40 by 40 box.
                    presenter.SetCalibrationInputs(new Point(target.X + 21, target.Y + 19));
                    target = presenter.GetNewLocation(target);
                    Assert.Equal(next, target);
                    Assert.True(presenter.IsTouchValid(new Point(target.X + 20, target.Y + 20)));
                }
                presenter.SetCalibrationInputs(new Point(target.X + 21, target.Y + 19));
                Assert.Equal(4, presenter.Count);
                // A touch past NumberOfPoints is not counted.
                presenter.SetCalibrationInputs(new Point(target.X + 21, target.Y + 19));
                Assert.Equal(4, presenter.Count);
                Assert.Equal(new Point(200, 100), presenter.GetNewLocation(target));

                // the Yes of the closing question completes the calibration and starts afresh
                presenter.CalibrationStatusChange((CalibrationStatus)DialogResult.Yes);
                Assert.Equal(0, presenter.Count);
                Assert.Equal(0, TouchData.Index);
                Assert.Equal(CalibrationStatus.CANCELLED, (CalibrationStatus)DialogResult.No);
            }
        }

        [Fact]
        public void CalibrationCancelledMidwayLeavesNothingForTheNext()
        {
            using (MainWindow window = new MainWindow(null))
            {
                TSSettingPresenter presenter = new TSSettingPresenter(window);
                presenter.NumberOfPoints = 4;
                presenter.SetInitialTouchInfo(new Size(1200, 800), new Size(40, 40));
                presenter.SetCalibrationInputs(new Point(1, 1));
                presenter.SetCalibrationInputs(new Point(2, 2));
                presenter.CalibrationStatusChange(CalibrationStatus.CANCELLED);

                presenter.SetInitialTouchInfo(new Size(1200, 800), new Size(40, 40));
                presenter.CalibrationStatusChange(CalibrationStatus.STARTED);
                for (int i = 1; i <= 4; i++)
                {
                    presenter.SetCalibrationInputs(new Point(10 * i, 10 * i));
                }

                // Xs holds the x of each touch in order: 10, 20, 30 and 40 from the loop above.
                Assert.Equal(new ulong[] { 10, 20, 30, 40 }, Field<TouchData>(presenter, "_touchData").UserInputs.Xs);
            }
        }

        [Fact]
        public void OffsetFitFindsTheLineThroughTheTouches()
        {
            using (MainWindow window = new MainWindow(null))
            {
                TSSettingPresenter presenter = new TSSettingPresenter(window);
                presenter.NumberOfPoints = 4;
                ulong[] input = { 100, 200, 300, 400 };

                // Inputs 100 to 400 against 210 to 810 lie on y = 2x + 10, so the fit gives slope
                // 2 and intercept 10, compared to two and one decimal places.
                OffsetPoint fit = presenter.CalculateOffset(input, new ulong[] { 210, 410, 610, 810 });
                Assert.Equal(2.0, fit.slope, 2);
                Assert.Equal(10.0, fit.intercept, 1);

                // an intercept past 100 is held at 100
                OffsetPoint far = presenter.CalculateOffset(input, new ulong[] { 600, 700, 800, 900 });
                Assert.Equal(1.0, far.slope, 2);
                Assert.Equal(100f, far.intercept);
            }
        }

        /// <summary>
        /// Builds a pocket as the agent reports one setting: its id as a byte, its range and its
        /// current value.
        /// </summary>
        static Pocket Setting(PKTID id, ushort min, ushort max, ushort current)
        {
            return new Pocket { PropertyId = (byte)id, MinimumValue = min, MaximumValue = max, CurrentValue = current };
        }

        [Fact]
        public void ProfileFromTheAgentReachesTheWindow()
        {
            using (MainWindow window = new MainWindow(null))
            {
                window.Show();
                TSSettingPresenter presenter = window.Presenter;
                // The presenter's wrapper holds the IPC client, and messages are fed to that
                // client as though they came from the agent.
                ClientIPCImpl ipc = Field<ClientIPCImplWrapper>(presenter, "_ipcClass")._ipc;
                // Init cannot connect here, so the handler it would join on success is joined as it does
                ipc.OnPocketChange += (PocketChange)typeof(TSSettingPresenter).GetMethod("OnPocketChange", Any).CreateDelegate(typeof(PocketChange), presenter);
                // Each response is wrapped as ResponseInfo XML and given to the client's
                // remote-message handler under a fresh Guid.
                Action<RESP, string> respond = (type, data) =>
                    ipc.ClientIPCImpl_OnRemoteMessage(Guid.NewGuid(), Utility.ConvertToXml(new ResponseInfo((byte)type, data)));
                Action<Pocket> pocket = p => respond(RESP.DATA, Utility.ConvertToXml(p));

                // The hardware ID splits on semicolons: the first field is the model, the second
                // the serial, and the third and fourth join with a dot as the firmware version.
                respond(RESP.HWID, "2;305419896;1;2;3");
                pocket(Setting(PKTID.BUZZERTIME, 0, 255, 60));
                pocket(Setting(PKTID.BUZZERTONE, 1, 255, 40));
                pocket(Setting(PKTID.DOUBLECLICK, 1, 255, 20));
                pocket(Setting(PKTID.DRAGTHRESHOLD, 2, 65535, 32760));
                pocket(Setting(PKTID.RIGHTCLICK, 1, 255, 100));
                pocket(Setting(PKTID.REPORTMODE, 0, 6, (ushort)CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_DISABLED));

                Assert.Equal("2", window.TouchScreenModel);
                Assert.Equal("305419896", window.Serial);
                Assert.Equal("1.2", window.FwVersion);
                // each value in steps of its trackbar, from the setting's minimum: 20 steps over its range
                Assert.Equal(5, Field<TrackBar>(window, "BuzzerDurationTB").Value);
                Assert.Equal(3, Field<TrackBar>(window, "BuzzerToneTB").Value);
                Assert.Equal(1, Field<TrackBar>(window, "DoubleClickSpeedTB").Value); // (20 - 1) / 12.7
                // (32760 - 2) / ((65535 - 2) / 20) ≈ 9.997, read as 10.
                Assert.Equal(10, Field<TrackBar>(window, "DoubleClickAreaTB").Value);
                // (100 - 1) / 12.7 ≈ 7.8, read as 8.
                Assert.Equal(8, Field<TrackBar>(window, "RightClickHoldTimeTB").Value);
                // The disabled report mode selects the disable button and greys out the
                // double-click speed group.
                Assert.True(Field<RadioButton>(window, "DisableTSRB").Checked);
                Assert.False(Field<RadioButton>(window, "EnableTSRB").Checked);
                Assert.False(Field<GroupBox>(window, "DoubleClickSpeedGB").Enabled);

                // The default report mode turns the touch screen back on and enables that group
                // again.
                pocket(Setting(PKTID.REPORTMODE, 0, 6, (ushort)CMN_DEFS.PACKET_DATA.REPORT.PACKET_REPORT_MODE_DEFAULT));
                Assert.True(Field<RadioButton>(window, "EnableTSRB").Checked);
                Assert.True(Field<GroupBox>(window, "DoubleClickSpeedGB").Enabled);

                // buzzer off, then at its longest
                pocket(Setting(PKTID.BUZZERTIME, 0, 255, CMN_DEFS.PACKET_DATA.BUZZER.TIME.PACKET_BUZZER_TIME_DISABLED));
                // A disabled buzzer time selects the disable button and greys out the duration
                // group.
                Assert.True(Field<RadioButton>(window, "BuzzerDisableRB").Checked);
                Assert.False(Field<GroupBox>(window, "BuzzerDurationGB").Enabled);
                pocket(Setting(PKTID.BUZZERTIME, 0, 255, 255));
                // At 255 the duration trackbar reads 21, and the enable button is selected again.
                Assert.Equal(21, Field<TrackBar>(window, "BuzzerDurationTB").Value);
                Assert.True(Field<RadioButton>(window, "BuzzerEnableRB").Checked);

                // a step keeps its fraction, so the setting's maximum is the trackbar's last step
                pocket(Setting(PKTID.BUZZERTONE, 1, 255, 255));
                Assert.Equal(20, Field<TrackBar>(window, "BuzzerToneTB").Value);

                // what the controls set goes back as the pocket's requested value: 1 + 10 * 12.7
                presenter.ChangeTouchScreenSettings(PKTID.BUZZERTONE, 10);
                Assert.Equal(128, ipc.GetPocket((byte)PKTID.BUZZERTONE).RequestValue);
                // The calibration pocket is reported first, with a range of 0 to 1, before a
                // command is sent for it.
                pocket(Setting(PKTID.CALIBRATION, 0, 1, 0));
                presenter.ChangeTouchScreenSettings(PKTID.CALIBRATION, CMN_DEFS.PACKET_DATA.CALIBRATION.COMMAND.PACKET_DATA_CALIB_START);
                // The start command goes out as requested value 1 over that 0 to 1 range.
                Assert.Equal(1, ipc.GetPocket((byte)PKTID.CALIBRATION).RequestValue);
            }
        }

        [Fact]
        public void TestButtonPairsClicksWithinItsDoubleClickTime()
        {
            Type type = typeof(MainWindow).Assembly.GetType("TSSettingApp.TestButton");
            // The true argument lets Activator use a non-public parameterless constructor.
            using (Button button = (Button)Activator.CreateInstance(type, true))
            {
                int fired = 0;
                type.GetEvent("DoubleClickEvent").AddEventHandler(button, new EventHandler((s, e) => fired++));
                MethodInfo click = type.GetMethod("OnClick", Any);
                Action clickOnce = () => click.Invoke(button, new object[] { EventArgs.Empty });

                // by default the system's double-click time: clicks further apart are two single clicks
                clickOnce();
                // Waiting 200 ms past the system's double-click time leaves a margin, so the two
                // clicks cannot pair.
                Thread.Sleep(SystemInformation.DoubleClickTime + 200);
                clickOnce();
                Assert.Equal(0, fired);

                // DoubleClickTime counts tens of milliseconds: the click pending from above pairs at once
                type.GetProperty("DoubleClickTime").SetValue(button, 50);
                clickOnce();
                Assert.Equal(1, fired);
                clickOnce(); // a third click starts a new pair
                Assert.Equal(1, fired);

                // 100 ms after the pending click is past 20 ms: that click becomes the first of a new pair
                type.GetProperty("DoubleClickTime").SetValue(button, 2);
                Thread.Sleep(100);
                clickOnce();
                Assert.Equal(1, fired);
                // This click follows within 20 ms and completes the pair.
                clickOnce();
                Assert.Equal(2, fired);
            }
        }

        [Fact]
        public void RegionArgumentSetsTheUiCulture()
        {
            Type app = typeof(MainWindow).Assembly.GetType("TSSettingApp.App");
            // The UI culture belongs to the thread the tests share, so it is put back in the
            // finally block.
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // The string array is wrapped in an object array so it reaches the constructor as
                // its one parameter, and Any lets a non-public constructor be used.
                Activator.CreateInstance(app, Any, null, new object[] { new[] { "region", "fr-FR" } }, null);
                Assert.Equal("fr-FR", Thread.CurrentThread.CurrentUICulture.Name);

                Activator.CreateInstance(app, Any, null, new object[] { new[] { "region" } }, null);
                Assert.Equal("fr-FR", Thread.CurrentThread.CurrentUICulture.Name);

                Activator.CreateInstance(app, Any, null, new object[] { new[] { "region", "no-such-culture-name" } }, null);
                Assert.Equal("en", Thread.CurrentThread.CurrentUICulture.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
            }
        }
    }
}
