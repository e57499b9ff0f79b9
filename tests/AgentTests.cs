/*
 * Tests the agent side with xUnit. EventCollector turns raw MultisInfo frames into Touch events:
 * clicks, and one- and two-finger down, move and up. EventItem orders and pairs two touches into a
 * quad of corners. ClientService routes client commands to an IpcService and sends profile, offset
 * and status responses back to registered clients. Test doubles replace the IPC link and the
 * delivery to clients, so every transmitted command and delivered response is kept in memory and
 * checked afterwards. The last test calls MainForm's handling of service messages directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using IXVEVO.TALSALIA.TS;
using IXVEVO.TALSALIA.TS.CMN;
using IXVEVO.TALSALIA.TS.NXT.DATA;
using IXVEVO.TALSALIA.TS.SRV;
using IXVEVO.TALSALIA.TS.USR;
using Xunit;

namespace IXVEVO.TALSALIA.Tests
{
    /// <summary>
    /// Each test builds a fresh EventCollector with drop tolerance 4 and an 8×8 drag area. Only the
    /// press duration varies: 500 ms where time must not turn a press into a drag, and 20 ms where
    /// it must.
    /// </summary>
    public class EventCollectorTests
    {
        // the touch states FormService.SendMultiTouch sends: absolute move, plus left down or left up
        const uint Touching = 0x8001, Down = 0x8003, Up = 0x8005, NoTouch = 0x8000;

        /// <summary>
        /// A one-finger frame: touchevent2 set to NoTouch marks the second touch as absent, and the
        /// hot size is 500×500 in every frame.
        /// </summary>
        static MultisInfo One(int x, int y, uint state)
        {
            return new MultisInfo { hotspot1 = new Point(x, y), hotsize1 = new Point(500, 500), touchevent1 = state, touchevent2 = NoTouch };
        }

        /// <summary>
        /// A two-finger frame with both touches in the same state, so one Touching, Down or Up
        /// value drives both fingers together.
        /// </summary>
        static MultisInfo Two(int x1, int y1, int x2, int y2, uint state)
        {
            return new MultisInfo
            {
                hotspot1 = new Point(x1, y1), hotsize1 = new Point(500, 500), touchevent1 = state,
                hotspot2 = new Point(x2, y2), hotsize2 = new Point(500, 500), touchevent2 = state
            };
        }

        // the first frames of a kind fall inside the drop tolerance (4, as IpcService sets it)
        static void Settle(EventCollector events, MultisInfo frame)
        {
            // Five frames, not four: the first four are dropped, and the tests expect the fifth,
            // still at the starting point, to leave the press undecided as well.
            for (int i = 0; i < 5; i++)
            {
                Assert.Null(events.CheckInput(frame));
            }
        }

        [Fact]
        public void ShortPressIsOneClick()
        {
            EventCollector events = new EventCollector(4, new Size(8, 8), TimeSpan.FromMilliseconds(500));
            Settle(events, One(20000, 20000, Down));

            // An Up frame at the same point, well within the 500 ms duration, closes the press as
            // one click at the press point.
            Touch click = events.CheckInput(One(20000, 20000, Up));

            Assert.Equal(TouchEvent.OneClick, click.Action);
            Assert.Equal(new Point(20000, 20000), click.PointA);
        }

        [Fact]
        public void PressHeldPastDurationDragsUntilUp()
        {
            EventCollector events = new EventCollector(4, new Size(8, 8), TimeSpan.FromMilliseconds(20));
            Settle(events, One(20000, 20000, Touching));
            // Sleeping 60 ms outlasts the 20 ms duration, so the next unmoved Touching frame
            // becomes OneDown without leaving the drag area.
            Thread.Sleep(60);

            Assert.Equal(TouchEvent.OneDown, events.CheckInput(One(20000, 20000, Touching)).Action);
            // Once down, each further Touching frame is a move that carries the new point, here
            // 1000 and 2000 units away.
            Touch move = events.CheckInput(One(21000, 22000, Touching));
            Assert.Equal(TouchEvent.OneMove, move.Action);
            Assert.Equal(new Point(21000, 22000), move.PointA);
            // Up ends the drag and releases the collector, so even a lone Up frame at a new point
            // is then taken as a click.
            Assert.Equal(TouchEvent.OneUp, events.CheckInput(One(21000, 22000, Up)).Action);
            // released: the next tap is a click again
            Assert.Equal(TouchEvent.OneClick, events.CheckInput(One(100, 100, Up)).Action);
        }

        [Fact]
        public void PressMovedOutOfDragAreaIsOneDownAtOnce()
        {
            EventCollector events = new EventCollector(4, new Size(8, 8), TimeSpan.FromMilliseconds(500));
            Settle(events, One(20000, 20000, Touching));

            // A 20000-unit step in X is far outside the 8×8 drag area, so the press becomes
            // OneDown at the new point without waiting for the duration.
            Touch down = events.CheckInput(One(40000, 20000, Touching));

            Assert.Equal(TouchEvent.OneDown, down.Action);
            Assert.Equal(new Point(40000, 20000), down.PointA);
        }

        [Fact]
        public void TwoFingersAreTwoDownMoveUp()
        {
            EventCollector events = new EventCollector(4, new Size(8, 8), TimeSpan.FromMilliseconds(500));
            // For two fingers, the fifth frame after the four dropped ones already decides
            // TwoDown; there is no wait for a click as with one finger.
            for (int i = 0; i < 4; i++)
            {
                Assert.Null(events.CheckInput(Two(5000, 60000, 60000, 61000, Touching)));
            }

            Touch down = events.CheckInput(Two(5000, 60000, 60000, 61000, Touching));
            Assert.Equal(TouchEvent.TwoDown, down.Action);
            // For these touches, PointA and PointB come out in the order the frame gives them.
            Assert.Equal(new Point(5000, 60000), down.PointA);
            Assert.Equal(new Point(60000, 61000), down.PointB);
            // A further unchanged frame still counts as a move, and an Up frame for both fingers
            // gives TwoUp.
            Assert.Equal(TouchEvent.TwoMove, events.CheckInput(Two(5000, 60000, 60000, 61000, Touching)).Action);
            Assert.Equal(TouchEvent.TwoUp, events.CheckInput(Two(5000, 60000, 60000, 61000, Up)).Action);
        }

        [Fact]
        public void FrameOfOtherKindInsideDropToleranceIsIgnored()
        {
            EventCollector events = new EventCollector(4, new Size(8, 8), TimeSpan.FromMilliseconds(500));
            Settle(events, One(20000, 20000, Touching));
            Assert.Equal(TouchEvent.OneDown, events.CheckInput(One(40000, 20000, Touching)).Action);

            // A two-finger frame in the middle of a one-finger drag is dropped and restarts the
            // count. Four more one-finger frames are dropped before the fifth continues the drag
            // as OneMove.
            Assert.Null(events.CheckInput(Two(40000, 20000, 50000, 50000, Touching)));
            for (int i = 0; i < 4; i++)
            {
                Assert.Null(events.CheckInput(One(41000, 20000, Touching)));
            }
            Assert.Equal(TouchEvent.OneMove, events.CheckInput(One(41000, 20000, Touching)).Action);
        }

        [Fact]
        public void TwoTouchesWhoseCrossingsLeaveTheScreenAreTakenAsTheyAre()
        {
            // Both frames hold the same touches in opposite order, and EventItem must yield the
            // same PointA and PointB for each.
            foreach (MultisInfo frame in new[] { Two(5000, 60000, 60000, 61000, Touching), Two(60000, 61000, 5000, 60000, Touching) })
            {
                EventItem item = new EventItem(frame);

                Assert.True(item.IsTwo());
                Assert.Equal(new Point(5000, 60000), item.PointA());
                Assert.Equal(new Point(60000, 61000), item.PointB());
            }
        }
        [Fact]
        public void TwoTouchesPairTheSteeperDiagonalByItsTrueSlope()
        {
            // touches and crossings on shallow lines: slopes 3/32 against about 0.53
            EventItem shallow = new EventItem(Two(49000, 5000, 17000, 8000, Touching));
            // The expected corners are the exact values the pairing yields for these touches. P1
            // and P3 are checked for the shallow pair, and P2 and P4 for the steep pair.
            Assert.Equal(new Point(40476, 4130), shallow.Quad.P1);
            Assert.Equal(new Point(25637, 12064), shallow.Quad.P3);

            // touches and crossings on steep lines: inverse slopes 5/26 against about 0.66
            EventItem steep = new EventItem(Two(7000, 32000, 2000, 58000, Touching));
            Assert.Equal(new Point(1212, 35163), steep.Quad.P2);
            Assert.Equal(new Point(10908, 49867), steep.Quad.P4);
        }
    }


    public class ClientServiceTests
    {
        /// <summary>
        /// Stands in for the IPC link. It records every command sent to the service and the last
        /// loopback input, and reports success without transmitting anything.
        /// </summary>
        class RecordingIpc : IpcService
        {
            public readonly List<COMMAND> Commands = new List<COMMAND>();
            public LBInfo LbInfo;

            public override bool TransmitProfile(COMMAND command, ProfileInfo profile)
            {
                Commands.Add(command);
                return true;
            }

            public override bool Transmit(COMMAND uCmd, LBInfo lbInfo)
            {
                Commands.Add(uCmd);
                LbInfo = lbInfo;
                return true;
            }
        }

        /// <summary>
        /// A ClientService whose delivery is captured. Sent keeps each delivered response with its
        /// target, in delivery order.
        /// </summary>
        class RecordingClients : ClientService
        {
            public readonly List<Tuple<Guid, ResponseInfo>> Sent = new List<Tuple<Guid, ResponseInfo>>();
            public Guid Unreachable;

            public RecordingClients(IpcService ipc) : base(ipc) { }

            /// <summary>
            /// Parses each message back into a ResponseInfo. The client set in Unreachable fails
            /// with a RemotingException instead, as a lost client would.
            /// </summary>
            protected override bool Deliver(Guid client, string message)
            {
                if (client == Unreachable)
                {
                    throw new System.Runtime.Remoting.RemotingException("gone");
                }
                Sent.Add(Tuple.Create(client, Utility.ConvertToObject<ResponseInfo>(message)));
                return true;
            }

            /// <summary>
            /// Returns the response types delivered to one client, in order, so tests can compare
            /// exact sequences.
            /// </summary>
            public RESP[] To(Guid client)
            {
                return Sent.Where(s => s.Item1 == client).Select(s => (RESP)s.Item2.dataType).ToArray();
            }
        }

        readonly RecordingIpc ipc = new RecordingIpc();
        readonly RecordingClients clients;
        readonly Guid a = Guid.NewGuid(), b = Guid.NewGuid();

        public ClientServiceTests()
        {
            clients = new RecordingClients(ipc);
            // Gives the service a default cursor offset before any command reads or replaces it.
            ipc.Offset = new COffset();
        }

        bool Send<T>(Guid sender, USRCMD cmd, T data)
        {
            // The payload is serialized to XML, and that XML is nested inside the XML of a
            // UsrCmdInfo that carries the command byte.
            return clients.OnClientMessage(sender, Utility.ConvertToXml(new UsrCmdInfo((byte)cmd, Utility.ConvertToXml(data))));
        }

        [Fact]
        public void RegisteredClientGetsProfileAndOffset()
        {
            ProfileInfo profile = new ProfileInfo { tsIdentity = "TS-0001" };
            profile.buzzerTime.CurrentValue = 7;
            // A profile that arrives while no client is registered is kept, but it is sent to
            // nobody.
            clients.OnProfile(profile);
            Assert.Empty(clients.Sent);

            // Registration answers with the identity, then nine DATA pockets, then the offset, in
            // that order.
            Assert.True(Send<object>(a, USRCMD.REGISTER, null));

            RESP[] expected = new[] { RESP.HWID }.Concat(Enumerable.Repeat(RESP.DATA, 9)).Concat(new[] { RESP.OFFSET }).ToArray();
            Assert.Equal(expected, clients.To(a));
            // The HWID response carries tsIdentity as its text.
            Assert.Equal("TS-0001", clients.Sent[0].Item2.strData);
            // The test takes responses whose text does not parse as a Pocket as null and skips
            // them. Exactly one pocket must be buzzer time, and it must hold the profile's current
            // value.
            Pocket buzzer = clients.Sent.Select(s => Utility.ConvertToObject<Pocket>(s.Item2.strData))
                .Single(p => p != null && p.PropertyId == (byte)PKTID.BUZZERTIME);
            Assert.Equal(7, buzzer.CurrentValue);

            clients.Sent.Clear();
            // GETVALUE repeats only the nine pockets, without the identity or the offset.
            Send<object>(a, USRCMD.GETVALUE, null);
            Assert.Equal(Enumerable.Repeat(RESP.DATA, 9).ToArray(), clients.To(a));
        }

        [Fact]
        public void SettingsAndHardwareCommandsGoToTheService()
        {
            Send(a, USRCMD.SETVALUE, new Pocket { PropertyId = (byte)PKTID.DRAGTHRESHOLD, RequestValue = 300 });
            Send<object>(a, USRCMD.RESTORE, null);
            Send<object>(a, USRCMD.HWRESET, null);
            Send(a, USRCMD.LBINPUT, new LBInfo(LB_TOUCHID.MOUSEID, LB_MOUSE_PROP.BUTTON_LEFT, new Point(10, 20)));

            // SETVALUE stores the pocket's value as the request value in the client service's
            // profile. Each command reaches the IPC once and in order, and none of them answers
            // any client.
            Assert.Equal(300, clients.Profile.dragThreshold.RequestValue);
            Assert.Equal(new[] { COMMAND.SETVALUE, COMMAND.RESTORE, COMMAND.HWRESET, COMMAND.LBINPUT }, ipc.Commands.ToArray());
            Assert.Equal(new Point(10, 20), ipc.LbInfo.Pos);
            Assert.Equal((byte)LB_MOUSE_PROP.BUTTON_LEFT, ipc.LbInfo.LbProp);
            Assert.Empty(clients.Sent);
        }

        [Fact]
        public void OffsetFromOneClientReachesEveryClient()
        {
            Send<object>(a, USRCMD.REGISTER, null);
            Send<object>(b, USRCMD.REGISTER, null);
            clients.Sent.Clear();
            COffset offset = new COffset();
            offset.XProp.slope = 1.5f;
            offset.YProp.intercept = -20f;

            // An offset from b is stored on the service and in the profile, then sent to every
            // registered client, the sender included.
            Send(b, USRCMD.OFFSETCURSOR, offset);

            Assert.Equal(1.5f, ipc.Offset.XProp.slope);
            Assert.Equal(-20f, clients.Profile.offset.YProp.intercept);
            Assert.Equal(new[] { RESP.OFFSET }, clients.To(a));
            Assert.Equal(new[] { RESP.OFFSET }, clients.To(b));
            // Both copies carry the same offset, so checking the first is enough.
            Assert.Equal(1.5f, Utility.ConvertToObject<COffset>(clients.Sent[0].Item2.strData).XProp.slope);
        }

        [Fact]
        public void StatusReachesKeptClientsOnlyAndUnreachableClientsAreDropped()
        {
            Guid c = Guid.NewGuid();
            Send<object>(a, USRCMD.REGISTER, null);
            Send<object>(b, USRCMD.REGISTER, null);
            Send<object>(c, USRCMD.REGISTER, null);
            // b leaves before the broadcast, while c stays registered but its delivery throws on
            // the first status.
            Send<object>(b, USRCMD.UNREGISTER, null);
            clients.Unreachable = c;
            clients.Sent.Clear();
            string status = Utility.ConvertToXml(new StatusInfo(CMN_DEFS.STATUS.PACKET_STATUS_CALIB_START));

            // The first broadcast drops c when its delivery fails, so the second broadcast skips c
            // even though delivery would now succeed.
            clients.OnStatus(status);
            clients.Unreachable = Guid.Empty;
            clients.OnStatus(status);

            Assert.Equal(new[] { RESP.STATUS, RESP.STATUS }, clients.To(a));
            Assert.Empty(clients.To(b));
            Assert.Empty(clients.To(c));
            Assert.Equal((byte)CMN_DEFS.STATUS.PACKET_STATUS_CALIB_START, Utility.ConvertToObject<StatusInfo>(clients.Sent[0].Item2.strData).status);
        }

        [Fact]
        public void AgentKeepsTheProfileTheServiceSendsAndIgnoresOtherMessages()
        {
            // MainForm is created and disposed within the test, and OnServiceMessage is called
            // directly with an empty sender id.
            using (MainForm agent = new MainForm())
            {
                ProfileInfo profile = new ProfileInfo { tsIdentity = "TS-0002" };
                profile.reportMode.CurrentValue = (ushort)CMN_DEFS.PACKET_DATA.REPORT.MODE.PACKET_REPORT_MODE_MOUSE;
                string message = Utility.ConvertToXml(new CommandsInfo { command = COMMAND.NONE, xmlData = Utility.ConvertToXml(profile) });

                // A NONE command that carries a profile is accepted and replaces the profile held
                // by the agent's client service.
                Assert.True(agent.OnServiceMessage(Guid.Empty, message));
                Assert.Equal("TS-0002", agent._clients.Profile.tsIdentity);
                // A status message is accepted too, while text that is neither kind of message is
                // rejected with false.
                Assert.True(agent.OnServiceMessage(Guid.Empty, Utility.ConvertToXml(new StatusInfo((byte)1))));
                Assert.False(agent.OnServiceMessage(Guid.Empty, "NONE"));
            }
        }
    }
}
