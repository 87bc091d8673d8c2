/*
 * Draws a button entirely from bitmaps chosen by state, and shapes its window to the opaque pixels
 * of the normal image. Setting Image resizes the control and rebuilds its Region. Each state
 * change goes through a property setter that calls UpdateImage for an immediate repaint. DrawImage
 * picks the bitmap in this order: disabled, then pushed, then focus or hover, else the normal
 * image; TabStop decides whether focus or hover counts.
 */
using System.Drawing;
using System.Windows.Forms;

namespace jp.valvotor.Windows.Forms
{
	/// <summary>
	/// ビットマップイメージで構成されたイメージボタンのサポートを提供します。
	/// </summary>
	public class BitmapButton : Button
	{
		#region メンバ変数
		/// <summary>
		/// 通常時に表示するビットマップデータ。
		/// </summary>
		private Bitmap _Image;
		/// <summary>
		/// 押下時に表示するビットマップデータ。
		/// </summary>
		private Bitmap _PushedImage;
		/// <summary>
		/// フォーカス/ホバー時に表示するビットマップデータ。
		/// </summary>
		private Bitmap _FocusedOrHoverImage;
		/// <summary>
		/// Disabled時に表示するビットマップデータ。
		/// </summary>
		private Bitmap _DisabledImage;
		/// <summary>
		/// These state flags change only through the private properties below, whose setters
		/// repaint.
		/// </summary>
		private bool _Pushed;
		private bool _HasFocus;
		private bool _IsHover;

		private System.ComponentModel.IContainer components = null;
		#endregion


		#region コンストラクタ
		/// <summary>
		/// 新しいインスタンスを初期化します。
		/// </summary>
		public BitmapButton()
		{
			InitializeComponent();
		}
		#endregion


		#region 公開プロパティ
		/// <summary>
		/// 通常時に表示するビットマップデータを取得/設定します。
		/// </summary>
		public Bitmap Image
		{
			get { return _Image; }
			set
			{
				_Image = value;
				UpdateRegion(Image);
				UpdateImage();
			}
		}
		/// <summary>
		/// 押下時に表示するビットマップデータを取得/設定します。
		/// </summary>
		public Bitmap PushedImage
		{
			get { return _PushedImage; }
			set
			{
				_PushedImage = value;
				UpdateImage();
			}
		}
		/// <summary>
		/// フォーカス/ホバー時に表示するビットマップデータを取得/設定します。
		/// </summary>
		public Bitmap FocusedOrHoverImage
		{
			get { return _FocusedOrHoverImage; }
			set
			{
				_FocusedOrHoverImage = value;
				UpdateImage();
			}
		}
		/// <summary>
		/// Disabled時に表示するビットマップデータを取得/設定します。
		/// </summary>
		public Bitmap DisabledImage
		{
			get { return _DisabledImage; }
			set
			{
				_DisabledImage = value;
				UpdateImage();
			}
		}
		private bool Pushed
		{
			get { return _Pushed; }
			set
			{
				_Pushed = value;
				UpdateImage();
			}
		}
		private bool HasFocus
		{
			get { return _HasFocus; }
			set
			{
				// Focus is tracked only when TabStop is set, and IsHover only when it is not. So
				// FocusedOrHoverImage shows on focus for tab stops and on hover otherwise.
				if (!TabStop) return;
				_HasFocus = value;
				UpdateImage();
			}
		}
		private bool IsHover
		{
			get { return _IsHover; }
			set
			{
				if (TabStop) return;
				_IsHover = value;
				UpdateImage();
			}
		}
		#endregion


		#region 非公開メソッド
		/// <summary>
		/// 指定した <see cref="System.Drawing.Bitmap"/> オブジェクトから透明色を持たない範囲を算出し、
		/// ボタンの形状とサイズを更新します。
		/// </summary>
		/// <param name="bitmap">透明化PNGデータ。</param>
		private void UpdateRegion(Bitmap bitmap)
		{
			// A null bitmap leaves the size and shape unchanged.
			if (bitmap != null) {
				Width = bitmap.Width;
				Height = bitmap.Height;

				Region region = new Region(new Rectangle(0, 0, bitmap.Width, bitmap.Height));
				for (int y = 0; y < bitmap.Height; y++) {
					for (int x = 0; x < bitmap.Width; x++) {
						Color px = bitmap.GetPixel(x, y);
						// Each fully transparent pixel is cut out as a 1x1 rectangle. A 32x32
						// image with one transparent corner pixel yields a region of 1023 pixels,
						// and clicks and drawing at that pixel fall outside the button.
						if (px.A == 0) {
							region.Exclude(new Rectangle(x, y, 1, 1));
						}
					}
				}

				Region = region;
			}
		}
		private void UpdateImage()
		{
			Invalidate();
			// Update makes the invalidated area repaint now instead of waiting for a later paint
			// message.
			Update();
		}
		private void DrawImage(Graphics g)
		{
			Image img = null;
			if (!Enabled) {
				if (DisabledImage != null) {
					img = DisabledImage;
				}
			} else if (Pushed) {
				if (PushedImage != null) {
					img = PushedImage;
				}
			} else if (TabStop) {
				if (HasFocus && FocusedOrHoverImage != null) {
					img = FocusedOrHoverImage;
				}
			} else {
				if (IsHover && FocusedOrHoverImage != null) {
					img = FocusedOrHoverImage;
				}
			}

			// A state image that is not set falls back to Image; pressing a button that has no
			// PushedImage still shows the normal bitmap.
			if (img == null) img = Image;
			g.DrawImage(img, 0, 0);
		}
		#endregion


		#region オーバーライドメソッド
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams p = base.CreateParams;
				p.Style |= 0x0b;
				return p;
			}
		}
		protected override void OnHandleCreated(System.EventArgs e)
		{
			UpdateRegion(Image);
			base.OnHandleCreated(e);
		}
		protected override void OnPaint(PaintEventArgs pevent)
		{
			// Without an Image, the standard button painting is used.
			if (Image != null) {
				DrawImage(pevent.Graphics);
			} else {
				base.OnPaint(pevent);
			}
		}
		protected override void OnMouseDown(MouseEventArgs mevent)
		{
			// Only the left button changes the pushed state; every button still reaches the base
			// handlers.
			if (!Pushed && mevent.Button == MouseButtons.Left) {
				Pushed = true;
			}
			base.OnMouseDown(mevent);
		}
		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			if (Pushed && mevent.Button == MouseButtons.Left) {
				Pushed = false;
			}
			base.OnMouseUp(mevent);
		}
		protected override void OnEnter(System.EventArgs e)
		{
			HasFocus = true;
			base.OnEnter(e);
		}
		protected override void OnLeave(System.EventArgs e)
		{
			HasFocus = false;
			base.OnLeave(e);
		}
		protected override void OnMouseEnter(System.EventArgs e)
		{
			IsHover = true;
			base.OnMouseEnter(e);
		}
		protected override void OnMouseLeave(System.EventArgs e)
		{
			IsHover = false;
			base.OnMouseLeave(e);
		}
		protected override void OnEnabledChanged(System.EventArgs e)
		{
			// Enabling or disabling triggers a repaint, so DrawImage can switch to or from
			// DisabledImage.
			UpdateImage();
			base.OnEnabledChanged(e);
		}

		#region Generated Designer Methods Code

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			//
			//BitmapButton
			//
			this.BackColor = System.Drawing.Color.Transparent;
			this.TabStop = false;
			this.UseVisualStyleBackColor = false;
			this.ResumeLayout(false);

		}

		#endregion
		#endregion
	}
}
