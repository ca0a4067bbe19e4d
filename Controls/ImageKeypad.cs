/*
 * Declares the event delegate types for drawing, keypad and image-display events, each taking the
 * raising object and an event-args payload.
 */
using System.Windows.Forms;
using System.Web.Services;


using Valsara.Advantage;
using Valsara.Advantage.Enums;
using Valsara.Advantage.Solvers;
using Valsara.Advantage.Windows.Forms;
using Valsara.Advantage.Controls;


namespace Valsara.Advantage.Controls
{
	public delegate void DrawItemEventHandler(object sender, DrawItemEventArgs e);
	public delegate void ImageKeypadEventHandler(object sender, ImageKeypadEventArgs e);
	public delegate void CalcImageDisplayEventHandler(object sender, CalcImageDisplayEventArgs e);
}
