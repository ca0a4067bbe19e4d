/*
 * Builds a pad of tappable list rows as a pair of bitmaps, normal and pressed, picked by a name
 * given at construction, and reports which row was tapped. The constructor draws both bitmaps
 * first and then sizes the control to the normal one. A press remembers the row and repaints its
 * area from the pressed bitmap. The release raises ListItemPressed only if it lands on the same
 * row, then clears the highlight.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Controls
{
	/// <summary>
	/// Signature for ListItemPressed handlers; the arguments carry the index of the row that was
	/// pressed and released.
	/// </summary>
	public delegate void ListImagePadEventHandler(object sender, ListImagePadEventArgs e);

	/// <summary>
	/// Built in OnMouseUp with the row index that was both pressed and released, so the index is
	/// never negative.
	/// </summary>
	public class ListImagePadEventArgs : EventArgs
	{
		private int selectedListItem;

		public ListImagePadEventArgs(int idx)
		{
			selectedListItem = idx;
		}

		public int SelectedListItem
		{
			get {return selectedListItem;}
			set {selectedListItem = value;}
		}
	}

	public partial class CalcListImagePad : Control
	{
		private Image kpImage;
		private Image kpPressed;
		private int itemHeight = 18;
		/// <summary>
		/// -1 means no row is held; OnPaint and OnMouseUp both test for values of 0 or more.
		/// </summary>
		private int lastItemPressed = -1;
		private Rectangle lastRect;
		private Rectangle pressedRect;
		/// <summary>
		/// Chooses the case in DrawKeypadImages; it must be set before that call, which the
		/// constructor ensures.
		/// </summary>
		public string listImageName;
		/// <summary>
		/// The starting value of 120 is replaced by the drawn bitmap's width in the constructor.
		/// </summary>
		private int imageWidth = 120;

		public event ListImagePadEventHandler ListItemPressed;

		/// <summary>
		/// ListImageName must match a case in DrawKeypadImages; otherwise no image is built and
		/// kpImage.Width throws.
		/// </summary>
		public CalcListImagePad(Control parent, string ListImageName)
		{
			Parent = parent;
			listImageName = ListImageName;
			DrawKeypadImages();
			imageWidth = kpImage.Width;
			// The control sits at the parent's origin and is exactly the bitmap's size, so each
			// drawn row lies inside the clickable area.
			Bounds = new Rectangle(0,0,imageWidth,kpImage.Height);
		}

		public int ItemHeight
		{
			get {return itemHeight;}
			set {itemHeight = value;}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// While an item is held, only its rectangle is copied from the pressed bitmap.
			// Repaints are invalidated to that area, so the rest of the normal image stays on
			// screen.
			if(lastItemPressed >= 0) e.Graphics.DrawImage(kpPressed, pressedRect, pressedRect, GraphicsUnit.Pixel);
			else
				e.Graphics.DrawImage(kpImage, 0,0);

			base.OnPaint (e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A negative result means the press missed every row, so no highlight is shown and the
			// later mouse up does nothing.
			lastItemPressed = GetItemPressed(e.Y);
			if(lastItemPressed >= 0)
			{ 
				// Kept so that the release repaints the area that was pressed.
				lastRect = pressedRect;
				Invalidate(pressedRect);
			}
			base.OnMouseDown (e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if(lastItemPressed >= 0)
			{
				// Sliding off the item before release cancels the press; the highlight is still
				// cleared below.
				if(lastItemPressed == GetItemPressed(e.Y))
				{
					ListImagePadEventArgs ea = new ListImagePadEventArgs(lastItemPressed);
					OnItemPressed(ea);
				}
				// Cleared before the invalidate so that the repaint of lastRect takes the
				// normal-image branch in OnPaint.
				lastItemPressed = -1;
				Invalidate(lastRect);
			}
			base.OnMouseUp (e);
		}

		/// <summary>
		/// Nothing happens when no handler is attached.
		/// </summary>
		protected virtual void OnItemPressed(ListImagePadEventArgs e)
		{ 
			if(ListItemPressed != null)
				ListItemPressed(this, e);
		}

		private void DrawKeypadImages()
		{
			// First constructor argument is the row count and must exceed the highest row index
			// drawn.
			DrawListButtons d = null;

			switch(listImageName)
			{
				case "Memory":
					// Ten numbered buttons are drawn whatever the stack size.
					d = new DrawListButtons(App.Settings.MemoryStackSize, 1, ListButtonType.Memory, false);
					for(int i=0; i<10; i++)
						d.DrawButton((i+1).ToString().Trim(),false, i);
					break;
				case "Circle":
					// Eleven rows, indexed 0 to 10, each drawn with a symbol or formula and a
					// label.
					d = new DrawListButtons(11, 1, ListButtonType.Solver, false);
					d.DrawButton("R","Radius","",false,0);
					d.DrawButton("D","Diameter","",false,1);
					d.DrawButton("p","Circumference","",false,2);
					d.DrawButton("pR²","Circle Area","",false,3);
					d.DrawButton("C","Cord","",false,4);
					d.DrawButton("a","Sector Angle","",false,5);
					d.DrawButton("A","Arc Length","",false,6);
					d.DrawButton("M","Middle Ordinate","",false,7);
					d.DrawButton("I","Inner Ordinate","",false,8);
					d.DrawButton("pR²(a/360)","Sector (Pie) Area","",false,9);
					d.DrawButton("pR²(a/360)-(CI/2)","Segment Area","",false,10);
					break;
				case "Cone":
					d = new DrawListButtons(8, 1, ListButtonType.Solver, false);
					d.DrawButton("R","Radius","",false,0);
					d.DrawButton("D","Diameter","",false,1);
					d.DrawButton("H","Height","",false,2);
					d.DrawButton("L","Side Length","",false,3);
					d.DrawButton("a","Angle with Vertical","",false,4);
					d.DrawButton("pR²H/3","Volume","",false,5);
					d.DrawButton("pR*Sqrt((R*R)+(H*H))","Cone Area","",false,6);
					d.DrawButton("pR²","Bottom Area","",false,7);
					break;
				case "Cube":
					d = new DrawListButtons(4, 1, ListButtonType.Solver, false);
					d.DrawButton("A","Side Length","",false,0);
					d.DrawButton("D","Diagonal Length","",false,1);
					d.DrawButton("A³","Volume","",false,2);
					d.DrawButton("6A²","Area","",false,3);
					break;
				case "Cylinder":
					d = new DrawListButtons(6, 1, ListButtonType.Solver, false);
					d.DrawButton("R","Radius","",false,0);
					d.DrawButton("D","Diameter","",false,1);
					d.DrawButton("H","Height","",false,2);
					d.DrawButton("pR²H","Volume","",false,3);
					d.DrawButton("2pR(R+H)","Cylinder Area","",false,4);
					d.DrawButton("pR²","One End Area","",false,5);
					break;
				case "RectangularBox":
					d = new DrawListButtons(6, 1, ListButtonType.Solver, false);
					d.DrawButton("A","Width","",false,0);
					d.DrawButton("B","Depth","",false,1);
					d.DrawButton("C","Height","",false,2);
					d.DrawButton("D","Diagonal Length","",false,3);
					d.DrawButton("ABC","Volume","",false,4);
					d.DrawButton("2(AB+AC+BC)","Area","",false,5);
					break;
				case "Sphere":
					d = new DrawListButtons(4, 1, ListButtonType.Solver, false);
					d.DrawButton("R","Radius","",false,0);
					d.DrawButton("D","Diameter","",false,1);
					d.DrawButton("4pR³/3","Volume","",false,2);
					d.DrawButton("4pR²","Area","",false,3);
					break;
				case "TriangleOblique":
				{
					d = new DrawListButtons(7, 1, ListButtonType.Solver, false);
					d.DrawButton("A","Side A","",false,0);
					d.DrawButton("B","Side B","",false,1);
					d.DrawButton("C","Sice C","",false,2);
					d.DrawButton("a","Angle a","",false,3);
					d.DrawButton("b","Angle b","",false,4);
					d.DrawButton("c","Angle c","",false,5);
					// The only solver row that passes true and a non-empty third string, which is
					// the formula without the definition of S; with sides 3, 4 and 5, S is 6 and
					// the area is the square root of 6*3*2*1, which is 6.
					d.DrawButton(@"\/S(S-A)(S-B)(S-C) where S= (A+B+C)/2","Area",@"\/S(S-A)(S-B)(S-C)",true,6);
					break;
				}
				case "TriangleRight":
					d = new DrawListButtons(8, 1, ListButtonType.Solver, false);
					d.DrawButton("A","Run","",false,0);
					d.DrawButton("B","Rise","",false,1);
					d.DrawButton("C","Slope Length","",false,2);
					d.DrawButton("a","Angle to Vertical","",false,3);
					d.DrawButton("b","Angle to Horizontal","",false,4);
					d.DrawButton("B/A","Tangent of b","",false,5);
					d.DrawButton("P","Pitch","(rise per 12 in)",false,6);
					d.DrawButton("AB/2","Area","",false,7);
					break;
				case "TipCalculator":
					// Rows with a leading "=" formula are drawn as computed fields (true); plain
					// rows are inputs the user fills in.
					d = new DrawListButtons(11, 1, ListButtonType.Financial, true);
					d.DrawButton("","Total Bill Amount","",false,0);
					// The tip rows multiply RA by the rate, and each total row adds RA to the tip
					// row above it; a bill of 50 gives a 10% tip of 5 and a total of 55.
					d.DrawButton("=RA*0.1","10% Tip","",true,1);
					d.DrawButton("=RA+RB","   Total with 10% Tip","",true,2);
					d.DrawButton("=RA*0.15","15% Tip","",true,3);
					d.DrawButton("=RA+RD","   Total with 15% Tip","",true,4);
					d.DrawButton("=RA*0.2","20% Tip","",true,5);
					d.DrawButton("=RA+RF","   Total with 20% Tip","",true,6);
					d.DrawButton("=RA*0.25","25% Tip","",true,7);
					d.DrawButton("=RA+RH","   Total with 25% Tip","",true,8);
					d.DrawButton("=RA*0.3","30% Tip","",true,9);
					d.DrawButton("=RA+RJ","   Total with 30% Tip","",true,10);
					break;
				case "InvestmentFutureValue":
					d = new DrawListButtons(5, 1, ListButtonType.Financial, true);
					d.DrawButton("","Initial Investment","",false,0);
					d.DrawButton("","Periodic Investment","",false,1);
					d.DrawButton("%","Interest","(rate per period)",false,2);
					d.DrawButton("","Periods","",false,3);
					// Future value of a lump sum plus periodic deposits, e.g. RA 1000, RB 0, RC
					// 0.05, RD 2 gives 1000*1.05^2 = 1102.5.
					d.DrawButton("=RA*(1+RC)^RD+RB*(((1+RC)^RD-1)/RC)","Future Value","",true,4);
					break;
				case "FinInvestRequiredOneTime":
					d = new DrawListButtons(4, 1, ListButtonType.Financial, true);
					d.DrawButton("","Desired Future Value","",false,0);
					d.DrawButton("%","Interest","(rate per period)",false,1);
					d.DrawButton("","Periods","",false,2);
					// The present value of a future sum: RA 1102.5, RB 0.05 and RC 2 give
					// 1102.5/1.1025 = 1000, which reverses the FutureValue example.
					d.DrawButton("=RA/(1+RB)^RC","Required Initial Investment","",true,3);
					break;
				case "FinInvestRequiredPeriodic":
					d = new DrawListButtons(4, 1, ListButtonType.Financial, true);
					d.DrawButton("","Desired Future Value","",false,0);
					d.DrawButton("%","Interest","(rate per period)",false,1);
					d.DrawButton("","Compound Periods","",false,2);
					// The deposit needed each period: RA 2050, RB 0.05 and RC 2 give
					// 2050*(0.05/0.1025) = 1000.
					d.DrawButton(@"=RA*(RB/((1+RB)^RC-1))","Required Periodic Investment", "", true, 3);
					break;
				case "FinLoanGeneral":
					d = new DrawListButtons(6, 1, ListButtonType.Financial, true);
					d.DrawButton("","Loan Amount","",false,0);
					d.DrawButton("%","Interest","(rate per period)",false,1);
					d.DrawButton("","Payment Periods","",false,2);
					d.DrawButton("","Payment Amount","",false,3);
					// Payment periods times payment amount; for example, 12 payments of 100 on a
					// loan of 1000 give 1200 in total and 200 in interest.
					d.DrawButton(@"=RC*RD","Total Payments", "", true, 4);
					d.DrawButton(@"=RE-RA","Total Interest", "", true, 5);
					break;
				case "FinLoanMonthlyPay":
					d = new DrawListButtons(7, 1, ListButtonType.Financial, true);
					d.DrawButton("","Loan Amount","",false,0);
					d.DrawButton("%","Interest Rate","(annual)",false,1);
					d.DrawButton("","Term","",false,2);
					d.DrawButton("","No. of Payments","",false,3);
					// The annual rate is divided by 12 and the term is multiplied by 12, so the
					// term is in years: 5 years means 60 payments.
					d.DrawButton(@"=(RA*(RB/12))/(1-(1+(RB/12))^(-12*RC))","Monthly Payment","", true, 4);
					// The monthly payment is multiplied by the entered number of payments in row
					// 3, not by a value worked out from the term.
					d.DrawButton(@"=RE*RD","Total Payments", "", true, 5);
					d.DrawButton(@"=RF-RA","Total Interest", "", true, 6);
					break;
			}
			// d stays null when the name matches no case, so both bitmaps stay unset.
			if(d != null)
			{
				// The two bitmaps stay with this control and are released in Dispose below.
				kpImage = d.KeypadBitmap;
				kpPressed = d.KeypadPressedBitmap;
				d.Dispose();
			}
		}

		/// <summary>
		/// Both bitmaps are released whatever the disposing flag is; the null checks cover a pad
		/// whose bitmaps were never set.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (kpImage != null) 
				kpImage.Dispose();
			if (kpPressed != null) 
				kpPressed.Dispose();
			base.Dispose (disposing);
		}
	}
}
