/*
 * A flat button that raises its own DoubleClickEvent from two single clicks close together in
 * time, measured with Environment.TickCount, as well as from the framework's double-click. It also
 * gets a context menu with three items.
 */
namespace TSSettingApp
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Drawing;

	class TestButton : Button
	{
		/// <summary>
		/// Tick count of the pending first click; zero means no click is waiting for a partner.
		/// </summary>
		private int lastTickCount = 0;
		private int doubleClickTime = SystemInformation.DoubleClickTime / 10; // in tens of milliseconds, as OnClick compares it
		private EventHandler doubleClickEvent;

		//Public properties
		public int DoubleClickTime
		{
			get
			{
				return doubleClickTime;
			}

			set
			{
				doubleClickTime = value;
			}
		}

		public TestButton()
		{
			ContextMenuStrip ctxTestButton = new ContextMenuStrip();
			this.ContextMenuStrip = ctxTestButton;

			//
			// TSTestButton
			//
			this.ForeColor = System.Drawing.Color.Black;
			this.Location = new System.Drawing.Point(585, 2);
			this.Name = "TSTestButton";
			this.Size = new System.Drawing.Size(70, 40);
			this.TabIndex = 4;
			this.Text = MessageBoxStrings.strTestButton;
			this.UseVisualStyleBackColor = true;
			this.Font = new Font("Gulim", 10);
			this.ImageAlign = ContentAlignment.MiddleCenter;
			this.TextAlign = ContentAlignment.MiddleCenter;
			this.FlatStyle = FlatStyle.Flat;

			this.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			// 
			// TestButtonContextMenuStrip
			// 
			ToolStripMenuItem test1ToolStripMenuItem = new ToolStripMenuItem();
			ToolStripMenuItem test2ToolStripMenuItem = new ToolStripMenuItem();
			ToolStripMenuItem test3ToolStripMenuItem = new ToolStripMenuItem();

			ctxTestButton.Items.AddRange(new ToolStripItem[] {test1ToolStripMenuItem, test2ToolStripMenuItem, test3ToolStripMenuItem});
			ctxTestButton.Name = "TestButtonContextMenuStrip";
			ctxTestButton.RenderMode = ToolStripRenderMode.System;
			ctxTestButton.Size = new System.Drawing.Size(106, 50);

			// 
			// test1ToolStripMenuItem
			// 
			test1ToolStripMenuItem.Name = "test1ToolStripMenuItem";
			test1ToolStripMenuItem.Size = new System.Drawing.Size(105, 22);
			test1ToolStripMenuItem.Text = MessageBoxStrings.strTestButtonContextMenu;

		}

		//Concurrent thread safe
		public event EventHandler DoubleClickEvent
		{
			add
			{
				// Locking serialises changes to the handler list when subscribers are added or
				// removed from several threads.
				lock (this)
				{
					doubleClickEvent += value;
				}
			}

			remove
			{
				lock (this)
				{
					doubleClickEvent -= value;
				}
			}
		}

		protected override void OnClick(EventArgs e)
		{
			//Capture the tick count when the click event is raised
			int tickCount = Environment.TickCount;
			int diffTime = 0;
			if (lastTickCount != 0)
			{
				// TickCount is in milliseconds, so dividing by 10 compares against DoubleClickTime
				// in tens of milliseconds: with DoubleClickTime 50, clicks 300 ms apart give 30
				// and fire the event, while clicks 700 ms apart give 70 and make the second click
				// the new first one.
				diffTime = (tickCount - lastTickCount) / 10;
				if (diffTime <= this.DoubleClickTime)
				{
					if (doubleClickEvent != null)
						doubleClickEvent(this, EventArgs.Empty);

					// Clearing the pending click makes a third quick click start a new pair
					// instead of firing again.
					lastTickCount = 0;
				}
				else
				{
					lastTickCount = tickCount;
				}
			}
			else
			{
				//This is a new click and store its tick count
				lastTickCount = tickCount;
			}

			base.OnClick(e);
		}

		/// <summary>
		/// Base is not called, so ordinary DoubleClick handlers are not raised here; only
		/// DoubleClickEvent subscribers are called.
		/// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			if (doubleClickEvent != null)
				doubleClickEvent(this, e);
		}
	}
}
