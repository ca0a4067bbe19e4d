/*
 * Draws a strip of tabs from two prebuilt bitmaps: the normal image is painted whole, then only
 * the selected tab's cell is copied over it from the pressed image. The control takes its size
 * from the normal bitmap. Tabs are equal cells laid along one axis: sizeOfTab sets their length
 * along the strip, and the image's other dimension sets their breadth. A selection change, whether
 * through SelectedTab or a mouse press, invalidates only the old and new cells, so only those
 * areas repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Valsara.Advantage.Enums;
using Valsara.Advantage.Solvers;

namespace Valsara.Advantage.Controls
{
	public class CalcImageTabs : Control
	{
		/// <summary>
		/// Chooses which bitmap pair DrawTabImages builds: Main and Mini have their own drawing,
		/// and any other value is passed to the top-tab drawing.
		/// </summary>
		private TabTypes tabsID;
		private Bitmap displayImage;
		/// <summary>
		/// Must match displayImage's layout, because OnPaint copies the same rectangle from both
		/// bitmaps.
		/// </summary>
		private Bitmap pressedImage;
		private int imageWidth;
		private int imageHeight;
		private int tabWidth;
		private int tabHeight;
		private int tabCount;
		private bool horizontalLayout;
		private int selectedTab = 0;
		
		public CalcImageTabs(Control parent, TabTypes initialTabsID, int left, int top, int numberOfTabs, int sizeOfTab, bool horizontal, int selected)
		{
			tabsID			= initialTabsID;
			selectedTab		= selected;
			Parent			= parent;

			// Has to run before the size reads below, since displayImage is only assigned here.
			DrawTabImages();

			imageWidth		= displayImage.Width;
			imageHeight		= displayImage.Height;
			Bounds			= new Rectangle(left, top, imageWidth, imageHeight);

			tabCount		= numberOfTabs;
			horizontalLayout= horizontal;
			// Example: horizontal, sizeOfTab 40 and a 30-pixel-high image give 40x30 cells, so tab
			// 2 covers x 80 to 119.
			if(horizontal)
			{ 
				tabWidth	= sizeOfTab;
				tabHeight	= imageHeight;
			}
			else
			{ 
				tabWidth	= imageWidth;
				tabHeight	= sizeOfTab;
			}
		}

		protected override void Dispose(bool disposing) 
		{			
			if (displayImage != null) 
				displayImage.Dispose();
			if (pressedImage != null) 
				pressedImage.Dispose();

			base.Dispose(disposing);
		}

		public int SelectedTab
		{
			get {return selectedTab;}
			set
			{
				if(selectedTab != value)
				{ 
					// The old cell is invalidated before the value changes and the new cell after
					// it, so the old highlight is erased and the new one drawn; the value is not
					// range-checked here.
					if(horizontalLayout)Invalidate(new Rectangle(selectedTab * tabWidth		,0			,tabWidth, tabHeight));
					else				Invalidate(new Rectangle(0					,selectedTab * tabHeight,tabWidth, tabHeight));
					selectedTab	= value;
					if(horizontalLayout)Invalidate(new Rectangle(selectedTab * tabWidth		,0			,tabWidth, tabHeight));
					else				Invalidate(new Rectangle(0					,selectedTab * tabHeight,tabWidth, tabHeight));
				}
			}
		}
		public bool HorizontalLayout
		{
			get {return horizontalLayout;}
			set {horizontalLayout = value;}
		}
		public int TabWidth
		{
			get {return tabWidth;}
			set {tabWidth = value;}
		}
		public int TabHeight
		{
			get {return tabHeight;}
			set {tabHeight = value;}
		}
		public int TabCount
		{
			get {return tabCount;}
			set {tabCount = value;}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle r = new Rectangle(0,0,imageWidth,imageHeight);

			// Source and destination are the same rectangle, so pixels copy one to one without
			// scaling.
			e.Graphics.DrawImage(displayImage, r, r, GraphicsUnit.Pixel);

			if(horizontalLayout)r = new Rectangle(selectedTab * tabWidth		,0			,tabWidth, tabHeight);
			else				r = new Rectangle(0					,selectedTab * tabHeight,tabWidth, tabHeight);

			e.Graphics.DrawImage(pressedImage, r, r, GraphicsUnit.Pixel);

			base.OnPaint(e);
		}

		private int GetTabPressed(int x, int y)
		{
			// With tabWidth 40: x=0..39 gives 0 and x=40 gives 1, as the tabs are drawn.
			if(horizontalLayout)	return (int)Math.Floor((double)x / tabWidth);
			// Vertical layout picks the tab from y in the same way, using tabHeight.
			return						(int)Math.Floor((double)y / tabHeight);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// The selection only changes, and base.OnMouseDown only runs, if the control actually
			// holds focus after this call.
			if(!Focused)	Focus();
			if(Focused)
			{
				int pressed		= GetTabPressed(e.X, e.Y);
				// A press past the last of tabCount cells, such as in spare image area beyond the
				// tabs, leaves the selection unchanged.
				if((pressed != selectedTab) && (pressed >= 0) && (pressed < tabCount))
				{ 
					if(horizontalLayout)Invalidate(new Rectangle(selectedTab * tabWidth		,0			,tabWidth, tabHeight));
					else				Invalidate(new Rectangle(0					,selectedTab * tabHeight,tabWidth, tabHeight));
					selectedTab	= pressed;
					if(horizontalLayout)Invalidate(new Rectangle(selectedTab * tabWidth		,0			,tabWidth, tabHeight));
					else				Invalidate(new Rectangle(0					,selectedTab * tabHeight,tabWidth, tabHeight));
				}
				base.OnMouseDown(e);
			}
		}

		private void DrawTabImages()
		{ 
			switch(tabsID)
			{
				case Enums.TabTypes.Main:
					DrawTabs.DrawMainTabs(out displayImage, out pressedImage);
					break;
				case Enums.TabTypes.Mini:
					DrawTabs.DrawMiniTabs(out displayImage, out pressedImage);
					break;
				default:
					DrawTabs.DrawTopTabs(out displayImage, out pressedImage, tabsID);
					break;
			}
		}
	}
}
