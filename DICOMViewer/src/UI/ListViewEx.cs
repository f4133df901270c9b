/*
 * Extends ListView with a column that stretches to fill the width, a right-click context-menu
 * event, and group selection by keyboard and double-click. It also makes groups collapsible by
 * sending raw list-view window messages. A mouse down records where a right press happened and
 * toggles a group when its collapse button is hit. The following mouse up raises ShowContextMenu
 * only if it is released at that same point. Group selection turns off event raising while many
 * items change, then sends a single SelectedIndexChanged. A group's Tag carries a collapsed flag
 * from CheckCollapseState to SetGroupCollapsible, and column widths are recomputed on creation and
 * on every resize.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace DICOMViewer.UI {
	/// <summary>
	/// Called when a context menu is needed, with the mouse event of the right click.
	/// </summary>
	public delegate void ContextMenuEventHandler(object sender, MouseEventArgs e);

	/// <summary>
	/// カスタマイズされた ListView
	/// </summary>
	public class ListViewEx : ListView {
		#region インスタンス変数

		/// <summary>
		/// 垂直方向のスクロールバーのサイズ
		/// </summary>
		private const int scrollBarSize = 22;

		/// <summary>
		/// Index of the column that takes the remaining width; -1, or any index outside Columns,
		/// leaves every width untouched in UpdateColumnSize.
		/// </summary>
		private int springColumn = -1;
		/// <summary>
		/// Lowest width the spring column is given; the SpringMinimum setter keeps it at 5 or more.
		/// </summary>
		private int springMinimum = 20;
		private bool wheelSelection;
		/// <summary>
		/// When false, CanRaiseEvents reports false and OnSelectedIndexChanged skips its base call.
		/// </summary>
		private bool raiseEvents = true;
		/// <summary>
		/// Point of the last right-button press; (-100,-100) lies outside the client area, so a
		/// mouse up can never match it.
		/// </summary>
		private System.Drawing.Point clickPos = new System.Drawing.Point(-100, -100);
		/// <summary>
		/// Item under the cursor when ShowContextMenu was last raised; null when the click hit
		/// empty space, and cleared on every mouse down.
		/// </summary>
		private ListViewItem activeItem;

		private event ContextMenuEventHandler contextMenuEvent_;

		#endregion

		#region P/Invoke

		private const int LVM_FIRST = 0x1000;               // List messages

		private const int LVM_HITTEST = (LVM_FIRST + 18);   // ListView_HitTest
		private const int LVM_SUBITEMHITTEST = (LVM_FIRST + 57);

		private const int LVM_SETGROUPINFO = (LVM_FIRST + 147);
		private const int LVM_GETGROUPINFO = (LVM_FIRST + 149);
		private const int LVM_GETGROUPINFOBYINDEX = (LVM_FIRST + 153);
		private const int LVM_GETGROUPSTATE = (LVM_FIRST + 92);

		private const uint LVGF_GROUPID = 0x00000010;
		private const uint LVGF_STATE = 0x00000004;
		private const uint LVGS_COLLAPSED = 0x00000001;
		private const uint LVGS_COLLAPSIBLE = 0x00000008;

		private const uint LVHT_BELOW = 0x00000010;
		private const uint LVHT_TORIGHT = 0x00000020;
		private const uint LVHT_EX_GROUP_HEADER = 0x10000000;
		private const uint LVHT_EX_GROUP_FOOTER = 0x20000000;
		private const uint LVHT_EX_GROUP_COLLAPSE = 0x40000000;
		private const uint LVHT_EX_GROUP_BACKGROUND = 0x80000000;
		private const uint LVHT_EX_GROUP_STATEICON = 0x01000000;
		private const uint LVHT_EX_GROUP_SUBSETLINK = 0x02000000;
		private const uint LVHT_EX_GROUP = (LVHT_EX_GROUP_BACKGROUND
		                                    | LVHT_EX_GROUP_COLLAPSE | LVHT_EX_GROUP_FOOTER
		                                    | LVHT_EX_GROUP_HEADER | LVHT_EX_GROUP_STATEICON
		                                    | LVHT_EX_GROUP_SUBSETLINK);

		/// <summary>
		/// Managed layout of the native group record; being a class, it is passed to SendMessage as
		/// a pointer, and fields such as iGroupId and state are read from it after the call.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public class LVGROUP {
			public LVGROUP() { }

			// x86 : 0x28, x86_x64 : 0x38 (パディングあり)
			public uint cbSize = (uint)Marshal.SizeOf(typeof(LVGROUP));

			public uint mask;

			public IntPtr pszHeader = IntPtr.Zero;
			public int cchHeader = 0;

			public IntPtr pszFooter = IntPtr.Zero;
			public int cchFooter = 0;

			public int iGroupId;

			public uint stateMask;
			public uint state;
			public uint uAlign;
		}

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(
			HandleRef hWnd,
			int msg,
			int wParam,
			int lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(
			HandleRef hWnd,
			int msg,
			int wParam,
			LVHITTESTINFO lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(
			HandleRef hWnd,
			int msg,
			int wParam,
			LVGROUP lParam);

		/// <summary>
		/// Managed layout of the hit-test record: the point goes in, and LVM_HITTEST writes flags
		/// and iItem back into the same object.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public class LVHITTESTINFO {
			public LVHITTESTINFO() { }

			public int ptX;
			public int ptY;
			public uint flags;
			public int iItem;
			public int iSubItem;
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 可変サイズとして扱う列番号
		/// </summary>
		[DefaultValue(-1)]
		[Category("表示"), Description("可変サイズとして扱う列番号")]
		public int SpringColumn {
			get { return springColumn; }
			set { springColumn = value; }
		}

		/// <summary>
		/// 可変サイズの最小値
		/// </summary>
		[DefaultValue(20)]
		[Category("表示"), Description("可変サイズの最小値")]
		public int SpringMinimum {
			get { return springMinimum; }
			// Values below 5 are raised to 5, and a layout pass is requested.
			set {
				springMinimum = value;
				if (springMinimum < 5) springMinimum = 5;
				PerformLayout();
			}
		}

		/// <summary>
		/// マウスホイールで選択を変更するかどうか
		/// インスタンス変数 wheelSelection のプロパティ
		/// </summary>
		[DefaultValue(false)]
		[Category("表示"), Description("マウスホイールで選択を変更するかどうか")]
		public bool WheelSelection {
			get { return wheelSelection; }
			set { wheelSelection = value; }
		}

		/// <summary>
		/// イベントを送信するかどうか
		/// インスタンス変数 raiseEvents のプロパティ
		/// </summary>
		[DefaultValue(0)]
		[Category("動作"), Description("イベントを送信するかどうか")]
		public bool RaiseEvents {
			get { return raiseEvents; }
			set { raiseEvents = value; }
		}

		protected override bool CanRaiseEvents {
			get {
				// Combined with the base value, so RaiseEvents = false also silences events the
				// framework raises through this control.
				return base.CanRaiseEvents && raiseEvents;
			}
		}

		/// <summary>
		/// コンテキストメニュー表示時のアイテム
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListViewItem ActiveItem {
			get { return activeItem; }
		}

		/// <summary>
		/// コンテキストメニューの表示が必要なときに呼び出されます
		/// </summary>
		[Category("アクション")]
		[Description("コンテキストメニューの表示が必要なときに呼び出されます")]
		public event ContextMenuEventHandler ShowContextMenu {
			add { contextMenuEvent_ += value; }
			remove { contextMenuEvent_ -= value; }
		}

		#endregion

		#region コンストラクタ & Dispose

		public ListViewEx() {
			// ちらつき防止
			this.DoubleBuffered = true;
			InitializeComponent();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region コンポーネントデザイナで生成されたコード

		private System.ComponentModel.IContainer components;

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}

		#endregion

		#region インスタンスメソッド

		protected override void OnMouseDown(MouseEventArgs e) {
			// Only a right press stores its point; any other button resets it to the sentinel, so
			// a right release without a matching press shows no menu.
			if (e.Button == MouseButtons.Right) clickPos = e.Location;
			else clickPos = new System.Drawing.Point(-100, -100);

			LVHITTESTINFO lvHitTestInfo = HitGroupTest(e.Location);
			// A press on a group header's collapse button toggles that group, passing the hit's
			// iItem as the index.
			if ((lvHitTestInfo.flags & LVHT_EX_GROUP_COLLAPSE) != 0) {
				ChangeGroupCollapseState(lvHitTestInfo.iItem);
			}

			//オリジナルプロパティに触れる際に例外が発生して落ちる場合があるので、
			//イベントに入る前に無条件でアイテムを初期化しておきます
			activeItem = null;

			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			if (contextMenuEvent_ != null
			    && e.Button == MouseButtons.Right
			    && e.Clicks == 1
			   ) {
				// The handler runs only for a single right click released inside the control at
				// the exact pressed point; the early return skips base.OnMouseUp, so the MouseUp
				// event is not raised for it.
				if (this.ClientRectangle.Contains(e.Location) && e.Location == clickPos) {
					activeItem = this.GetItemAt(e.X, e.Y);
					contextMenuEvent_(this, e);
					return;
				}
			}

			base.OnMouseUp(e);
		}

		protected override void OnSelectedIndexChanged(EventArgs e) {
			// SelectGroup calls base.OnSelectedIndexChanged directly, which goes past this check.
			if (raiseEvents) base.OnSelectedIndexChanged(e);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e) {
			if (e.Button == MouseButtons.Left) {
				ListViewItem item = GetItemAt(e.X, e.Y);
				if (item != null) {
					// A left double-click selects the whole group of the clicked item; the
					// existing selection is cleared unless the modifiers are exactly Ctrl.
					SelectGroup(item.Group, (Control.ModifierKeys != Keys.Control));
				}
			}
			base.OnMouseDoubleClick(e);
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			switch (e.KeyData) {
				case Keys.N:
				case Keys.P:
					if (Groups.Count > 0 && SelectedItems.Count > 0) {
						ListViewGroup group = SelectedItems[0].Group;
						if (group != null && group.Items.Count > 0) {
							// N moves to the next group and P to the previous, wrapping around at
							// both ends and passing over empty groups; with the item's group at
							// index 0, P moves to Groups.Count - 1.
							int offset = e.KeyData == Keys.N ? 1 : -1 ;
							int groupIndex = Groups.IndexOf(group);
							do {
								groupIndex += offset;
								if (groupIndex < 0) groupIndex = Groups.Count - 1;
								else if (groupIndex >= Groups.Count) groupIndex = 0;
							} while (Groups[groupIndex].Items.Count == 0);
							SelectGroup(Groups[groupIndex], true);
							// The loop stops at a group with items, at the latest back at the
							// starting one, so its first item exists.
							EnsureVisible(Groups[groupIndex].Items[0].Index);
						}
					}
					break;
				// Ctrl+A selects every item, with redraw held between BeginUpdate and EndUpdate.
				case (Keys.A | Keys.Control) :
					BeginUpdate();
					foreach (ListViewItem item in Items) item.Selected = true;
					EndUpdate();
					break;
			}
			// The base handler still runs for every key, including N, P and Ctrl+A.
			base.OnKeyDown(e);
		}

		/// <summary>
		/// groupヘッダ用のHITテスト
		/// </summary>
		/// <param name="pt"></param>
		/// <returns></returns>
		private LVHITTESTINFO HitGroupTest(Point pt) {
			LVHITTESTINFO lvHitTestInfo = new LVHITTESTINFO();
			lvHitTestInfo.ptX = pt.X;
			lvHitTestInfo.ptY = pt.Y;
			// The filled-in object is returned as is; callers test its flags for the LVHT_EX group
			// bits.
			SendMessage(new HandleRef(this, Handle), LVM_HITTEST, -1, lvHitTestInfo);

			return lvHitTestInfo;
		}

		/// <summary>
		/// グループ開閉状態取得
		/// </summary>
		/// <param name="group"></param>
		/// <returns></returns>
		public bool IsCollapsed(ListViewGroup group) {
			LVGROUP lvGroup = new LVGROUP();
			lvGroup.mask = LVGF_GROUPID | LVGF_STATE;

			// Fetches the group record only to learn its native group id, looked up by the group's
			// position in Groups plus one.
			SendMessage(new HandleRef(this, Handle),
			            LVM_GETGROUPINFOBYINDEX, Groups.IndexOf(group) + 1, lvGroup);

			// LVM_GETGROUPSTATE with mask 1 (LVGS_COLLAPSED) returns nonzero only when that bit is
			// set.
			return (SendMessage(new HandleRef(this, Handle),
			                    LVM_GETGROUPSTATE, lvGroup.iGroupId, 1) != IntPtr.Zero);
		}

		/// <summary>
		/// グループ開閉状態変更
		/// </summary>
		/// <param name="index"></param>
		public void ChangeGroupCollapseState(int index) {
			// Reads only the collapsed bit of the group at index.
			uint state = (uint)(int)SendMessage(new HandleRef(this, Handle),
			                                    LVM_GETGROUPSTATE, index, 1);

			LVGROUP lvGroup = new LVGROUP();
			lvGroup.mask = LVGF_STATE;

			// state の各情報はListViewGroupのビットフィールドに合わせる
			if ((state & LVGS_COLLAPSED) != 0) {
				lvGroup.state = LVGS_COLLAPSIBLE;
			}
			else {
				lvGroup.state = LVGS_COLLAPSIBLE | LVGS_COLLAPSED;
			}

			// Only state is written, because mask holds LVGF_STATE alone.
			SendMessage(new HandleRef(this, Handle), LVM_SETGROUPINFO, index, lvGroup);
		}

		/// <summary>
		/// グループ折り畳みを可能にする
		/// </summary>
		/// <param name="index"></param>
		public void SetGroupCollapsible(int index) {
			LVGROUP lvGroup = new LVGROUP();
			lvGroup.mask = LVGF_GROUPID | LVGF_STATE;
			// The fetched record supplies iGroupId for the write below; the lookup uses index + 1.
			SendMessage(new HandleRef(this, Handle),
			            LVM_GETGROUPINFOBYINDEX, index + 1, lvGroup);

			ListViewGroup group = Groups[index];
			// A Tag of int 1, which CheckCollapseState writes, or of int 18 makes the group start
			// collapsed; any other int, or a Tag that is not an int, makes it start expanded.
			if (group != null && group.Tag is int) {
				int groupState = (int)group.Tag;
				if (groupState == 1 || groupState == 18) lvGroup.state = LVGS_COLLAPSIBLE | LVGS_COLLAPSED;
				else lvGroup.state = LVGS_COLLAPSIBLE;
			}
			else lvGroup.state = LVGS_COLLAPSIBLE;

			// The mask is narrowed so that the write changes state and leaves the group id alone.
			lvGroup.mask = LVGF_STATE;
			SendMessage(new HandleRef(this, Handle), LVM_SETGROUPINFO, lvGroup.iGroupId, lvGroup);
		}

		public void SetGroupCollapsible(ListViewGroup group) {
			this.SetGroupCollapsible(Groups.IndexOf(group));
		}

		public void SetGroupsCollapsible() {
			// If CheckCollapseState runs first, groups that are collapsed now have Tag 1 and stay
			// collapsed through this pass.
			for (int i = 0; i < Groups.Count; ++i) SetGroupCollapsible(i);
		}

		public void CheckCollapseState() {
			for (int i = 0; i < Groups.Count; ++i) {
				// Overwrites any earlier Tag with 1 when the group is collapsed and 0 otherwise.
				Groups[i].Tag = IsCollapsed(Groups[i]) ? 1 : 0;
			}
		}

		/// <summary>
		/// With items passed, the selection becomes every item of their groups; with none, the
		/// current selection widens to whole groups. For example, one selected item in each of two
		/// groups selects both groups fully. Either way the last item is scrolled into view and one
		/// event is raised.
		/// </summary>
		public void SelectGroup(params ListViewItem[] cItems) {
			if (cItems != null && cItems.Length > 0) {
				SelectedItems.Clear();
				for (int i = 0; i < cItems.Length; ++i)
					SelectGroup(cItems[i].Group, false, false);
				EnsureVisible(cItems[cItems.Length - 1].Index);
				// Raised once here, because the nested calls pass bRaiseEvent = false.
				base.OnSelectedIndexChanged(EventArgs.Empty);
			}
			else {
				// The selection is copied before the Clear below empties it.
				ListViewItem[] items = new ListViewItem[SelectedItems.Count];
				SelectedItems.CopyTo(items, 0);
				if (items.Length > 0) {
					SelectedItems.Clear();
					for (int i = 0; i < items.Length; ++i)
						SelectGroup(items[i].Group, false, false);
					EnsureVisible(items[items.Length - 1].Index);
					base.OnSelectedIndexChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// 指定したグループアイテムをすべて選択状態にする
		/// </summary>
		/// <param name="group"></param>
		/// <param name="bClearSelection">クリア指示</param>
		public void SelectGroup(ListViewGroup group, bool bClearSelection) {
			SelectGroup(group, bClearSelection, true);
		}

		/// <summary>
		/// 指定したグループアイテムをすべて選択状態にする
		/// </summary>
		/// <param name="group"></param>
		/// <param name="bClearSelection">クリア指示</param>
		/// <param name="bRaiseEvent">イベント送信指示</param>
		public void SelectGroup(ListViewGroup group, bool bClearSelection, bool bRaiseEvent) {
			// A null or empty group changes nothing and raises no event.
			if (group != null && group.Items.Count > 0) {
				// The previous RaiseEvents value is restored afterwards, so an outer caller's
				// setting survives; events from each item's Selected change are suppressed in
				// between.
				bool bSave = this.RaiseEvents;
				RaiseEvents = false;
				BeginUpdate();

				if (bClearSelection) SelectedItems.Clear();
				foreach (ListViewItem item in group.Items)
					item.Selected = true;

				EndUpdate();
				RaiseEvents = bSave;
				// Sent to the base directly, so it fires even though this override checks
				// raiseEvents.
				if (bRaiseEvent) base.OnSelectedIndexChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// カラムサイズを可変列情報で強制的に上書きする
		/// CreateControl 時、親フォーム描画完了後等にコールしてください。
		/// </summary>
		public void UpdateColumnSize() {
			if (!this.DesignMode) {
				// Applies only in Details view with springColumn inside Columns.
				if (View == View.Details && Columns.Count > 0
				    && 0 <= springColumn && springColumn < Columns.Count
				   ) {
					// Example: Width 500 gives nextX 478; if the other columns sum to 300, then
					// 478 > 320 and the spring column gets 178. If they sum to 470, 478 > 490
					// fails and it gets springMinimum.
					int nextX = this.Width - scrollBarSize;
					int sum = 0;
					for (int i = 0; i < Columns.Count; ++i)
						if (i != springColumn) sum += Columns[i].Width;

					if (nextX > sum + springMinimum)
						Columns[springColumn].Width = (nextX - sum);
					else
						Columns[springColumn].Width = springMinimum;
				}
			}
		}

		protected override void OnCreateControl() {
			base.OnCreateControl();
			// Widths are set once the handle exists, and again on every resize below.
			UpdateColumnSize();
		}

		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			UpdateColumnSize();
		}

		#endregion
	}
}
