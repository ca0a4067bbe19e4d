namespace Valsara.Advantage.Controls
{
	public partial class CalcListImagePad
	{
		/// <summary>
		/// The row under y, or -1 off the rows; sets pressedRect to that row.
		/// </summary>
		private int GetItemPressed(int y)
		{
			if (y < 0 || y >= kpImage.Height)
				return -1;
			int row = y / itemHeight;
			pressedRect = new System.Drawing.Rectangle(0, row * itemHeight, imageWidth, itemHeight);
			return row;
		}
	}
}
