/*
 * Draws a DimensionalValue as text in a rectangle with GDI+, or returns the same text as a plain
 * string. RenderDimensionalValue is the entry point. It takes dv.ToString(), whose fields are
 * split by App.NumberDecimalSeparator, and reshapes it by unit key, by the value's own flags and
 * by App.Settings. It then picks a layout: a plain string, scientific notation with a small
 * exponent, a stacked fraction, or a feet-inch-fraction row, each drawn left- or right-justified.
 * The ConvertDecimalDelimited methods build text fractions, RenderUnits draws the unit symbol, and
 * RenderActivePart paints one edited segment red. CleanupDisplayText repeats the text formatting
 * without drawing anything.
 */
using System;
using System.Drawing;

namespace Valsara.Advantage
{
	/// <summary>
	/// Every helper is static; an instance holds no state.
	/// </summary>
	public class DrawValue
	{
		public DrawValue()
		{
		}
			#region RenderUnits
			/// <summary>
			/// Draws the unit symbol starting at (left, top). A symbol with a caret after its first
			/// character is drawn through DrawText.DrawString, top-left aligned in a rectangle
			/// running from left to the right edge of displayRect at full height. Any other symbol
			/// is drawn as plain text, except the exact symbol "DEC", which is skipped. The two
			/// leftJustified branches run the same steps.
			/// </summary>
			public static void RenderUnits(string units, System.Drawing.Rectangle displayRect, Graphics graphics, bool leftJustified, float left, float top, System.Drawing.Font displayFont, SolidBrush brush)
			{
			if (leftJustified)
			{
														// IndexOf must be above 0, so a caret in the very
														// first position counts as no caret and takes the
														// plain-text path.
														if (units.IndexOf("^") > 0)
															{
																														System.Drawing.Rectangle dr = new System.Drawing.Rectangle((int)left, displayRect.Top, (int)(displayRect.Right - left), displayRect.Height);
																														DrawText.DrawString(graphics, units, displayFont, brush, dr, Enums.ContentAlignment.TopLeft, false, false);
															}
															else
															{
																														if (units != "DEC")
																														{
																																																					graphics.DrawString(units, displayFont, brush, left, top);
																														}
															}
			}
			else
			{
														if (units.IndexOf("^") > 0)
															{
																														System.Drawing.Rectangle dr = new System.Drawing.Rectangle((int)left, displayRect.Top, (int)(displayRect.Right - left), displayRect.Height);
																														DrawText.DrawString(graphics, units, displayFont, brush, dr, Enums.ContentAlignment.TopLeft, false, false);
															}
															else
															{
																														if (units != "DEC")
																														{
																																																															graphics.DrawString(units, displayFont, brush, left, top);
																														}
															}
			}
			}
			#endregion
			#region ConvertDecimalDelimitedToNumberFraction
			/// <summary>
			/// Splits the delimited value into its fields and formats them as a text fraction. Each
			/// character of the separator counts as a delimiter.
			/// </summary>
			public static string ConvertDecimalDelimitedToNumberFraction(string renderString, ref int fractionDenominator)
			{
			string[] parts = renderString.Split(App.NumberDecimalSeparator.ToCharArray());
			return ConvertDecimalDelimitedToNumberFraction(parts, ref fractionDenominator);
			}
			/// <summary>
			/// Three parts are read as whole, numerator and denominator; four parts are read as
			/// feet, inches, numerator and denominator. Fewer than three parts throws. With
			/// RemoveZeroInches off, {"5","3","1","2"} gives "5' 3-1/2". With fractionDenominator
			/// 16, {"2","3","0"} gives "2-3/16". {"0","0","8"} gives "0". fractionDenominator is
			/// only read here, never written.
			/// </summary>
			public static string ConvertDecimalDelimitedToNumberFraction(string[] parts, ref int fractionDenominator)
			{
			string result = "";
			string integer;
			string numerator;
			string denominator;
			// More than three fields means a feet value. Only parts[0] through parts[3] are read.
			if (parts.Length > 3)
			{
					integer = parts[1];
				numerator = parts[2];
				// Substring(0,1) throws on an empty numerator. A negative numerator loses its
				// sign, and the sign moves onto the feet field unless that field is already
				// negative.
				if (numerator.Substring(0, 1) == App.NegativeSign)
				{
						numerator = numerator.Substring(1, numerator.Length - 1);
					if (parts[0].Substring(0, 1) != App.NegativeSign)
					{
							parts[0] = "-" + parts[0];
					}
				}
				denominator = parts[3];
			}
			else
			{
				integer = parts[0];
				numerator = parts[1];
				denominator = parts[2];
			}
			// A zero inch count is still written in the feet form when the RemoveZeroInches
			// setting is off. This gives "5' 0-1/2" rather than "5' 1/2".
			bool showZeroInchIntegerPart = ((parts.Length > 3) && !App.Settings.RemoveZeroInches);
			// A zero whole part, signed or not, is left out. Its sign is restored after the
			// fraction is added.
			if ((integer != "0" && integer != App.NegativeSign + "0") || showZeroInchIntegerPart)
			{
					result = integer;
			}
			if (numerator != "0")
			{
					if (result != "")
					{
							result += "-";
					}
					result += numerator + "/";
					// A denominator of "0" means none was stored, so the caller's
					// fractionDenominator is printed in its place.
					if (denominator != "0")
					{
							result += denominator;
					}
					else
					{
							result += fractionDenominator.ToString().Trim();
					}
			}
			// A "-0" whole part was dropped above, so its minus sign goes in front of the fraction
			// alone. For example, "-0","1","4" gives "-1/4".
			if (integer == App.NegativeSign + "0")
			{
					result = "-" + result;
			}
			if (parts.Length > 3)
			{
					// Negative-zero feet add only the sign, so no feet mark appears in front of
					// the inches.
					if (parts[0] == App.NegativeSign + "0")
				{
						result = App.NegativeSign + result;
				}
				else
				{
						if (result.Length > 0)
					{
							result = " " + result;
					}
					if (parts[0] != "0")
					{
							result = parts[0] + "'" + result;
					}
				}
			}
			// When every field was zero and dropped, the method returns "0" rather than an empty
			// string.
			if (result == "")
			{
					result = "0";
			}
			return result;
			}
			//ConvertDecimalDelimitedToFeetInchFraction
			public static string ConvertDecimalDelimitedToFeetInchFraction(string[] parts, ref int fractionDenominator)
			{
			// The number-fraction result is never empty, so the last-character check below cannot
			// run on an empty string.
			string result = ConvertDecimalDelimitedToNumberFraction(parts, ref fractionDenominator);
			result = result.Trim();
			// Results that end in a feet mark get no inch mark. "5'" stays as it is, while "5'
			// 3-1/2" becomes 5' 3-1/2 followed by an inch mark.
			if (result.Substring(result.Length - 1, 1) != "'")
			{
					result += "\"";
			}
			return result;
			}
			#endregion
			#region //RenderDimensionalValue overload
			/// <summary>
			/// These overloads pass an empty label and wordWrap false as needed, and all of them go
			/// to the ten-argument overload.
			/// </summary>
			public static float RenderDimensionalValue(DimensionalValue dv, System.Drawing.Rectangle displayRect, Graphics graphics, bool drawUnits, bool leftJustified, bool fractionDisplay, System.Drawing.Font displayFont, SolidBrush brush)
			{
			return RenderDimensionalValue("", dv, displayRect, graphics, drawUnits, leftJustified, fractionDisplay, displayFont, brush, false);
			}
			public static float RenderDimensionalValue(string labelText, DimensionalValue dv, System.Drawing.Rectangle displayRect, Graphics graphics, bool drawUnits, bool leftJustified, bool fractionDisplay, System.Drawing.Font displayFont, SolidBrush brush)
			{
			return RenderDimensionalValue(labelText, dv, displayRect, graphics, drawUnits, leftJustified, fractionDisplay, displayFont, brush, false);
			}
			public static float RenderDimensionalValue(DimensionalValue dv, System.Drawing.Rectangle displayRect, Graphics graphics, bool drawUnits, bool leftJustified, bool fractionDisplay, System.Drawing.Font displayFont, SolidBrush brush, bool wordWrap)
			{
			return RenderDimensionalValue("", dv, displayRect, graphics, drawUnits, leftJustified, fractionDisplay, displayFont, brush, wordWrap);
			}
			/// <summary>
			/// Formats dv and draws it in displayRect using one of five layouts, chosen by
			/// drawTypeOverride. It returns the measured width only for the default layout; layouts
			/// 1 to 4 return 0. Any exception is swallowed, and the width reached so far is
			/// returned. Editable values are drawn in blue, and the segment at dv.EditPosition can
			/// be drawn in red.
			/// </summary>
			public static float RenderDimensionalValue(string labelText, DimensionalValue dv, System.Drawing.Rectangle displayRect, Graphics graphics, bool drawUnits, bool leftJustified, bool fractionDisplay, System.Drawing.Font displayFont, SolidBrush brush, bool wordWrap)
			{
			float measuredTextWidth = 0;
			try
			{
					int drawTypeOverride = 0;
				//Init Values
				string renderString = labelText + dv.ToString();
				// These two exact strings make the method return 0 without drawing anything.
				if (renderString == "REM: 0.0.1000")
				{
						return 0;
				}
				if (renderString == "REM: 0.0.0.1000")
				{
						return 0;
				}
				string units = "";
				string unitsKey = "";
				// A value with no unit definition keeps an empty unit key, so it skips every
				// unit-specific rule below. If its SI value is zero, nothing is drawn, not even
				// the label.
				if (dv.UnitDefinition != null)
				{
						units = dv.UnitSymbol;
					unitsKey = dv.UnitDefinition.Symbol.ToLower();
				}
				else if (dv.SIValue == 0)
				{
						renderString = "";
				}

				string unitsWithoutCarat = units.Replace("^", "");
				// The label is still inside the split string, so a label holding the separator
				// would shift every field index used below.
				string[] parts = renderString.Split(App.NumberDecimalSeparator.ToCharArray());
				string xSymbol = "×10";
				bool isEditable = dv.Editable;
				if (isEditable)
				{
						brush = App.Brushes.Blue;
				}
				bool isRedEditable = false;
				//Apply global settings
				switch (unitsKey)
				{
					// Binary, octal and hex keys keep the string exactly as dv.ToString() produced
					// it.
					case "bin":
					case "oct":
					case "hex":
						break;
					default:
						if (dv.UnitDefinition != null)
						{
							if (dv.DisplayAsDecimal)
							{
								// An "X" past the first character marks an exponent. An editable
								// value keeps the mantissa and exponent as two separate parts and
								// draws them with layout 1.
								if (renderString.IndexOf("X") > 0)
								{
									if (isEditable)
									{
										drawTypeOverride = 1;
										parts = renderString.Split(new char[] { 'X' });
									}
									else
									{
										// A read-only value puts its exponent between two carets,
										// as in "1.5X3" becoming "1.5×10^3^". This caret in the
										// string sends it down the DrawText path of the default
										// layout.
										renderString = renderString.Replace("X", "X^") + "^";
										renderString = renderString.Replace("X", xSymbol);
									}
								}
							}
							else
							{
								// Only values that are not decimal can have one segment drawn in
								// red while editing.
								isRedEditable = isEditable;
								switch (unitsKey)
								{
									case "deg":
										break;
									case "min":
									case "hr":
									case "s":
										if (App.Settings.DisplayMillisecondsOnTimeValues)
										{
											int DecIndex = renderString.LastIndexOf(App.NumberDecimalSeparator);
											if (DecIndex > 1)
											{
												renderString = renderString.Substring(0, DecIndex).Replace(App.NumberDecimalSeparator, ":") + renderString.Substring(DecIndex);
											}
										}
										else
										{
											renderString = renderString.Replace(App.NumberDecimalSeparator, ":");
										}
										break;
									case "in":
										// Inch values are drawn as text when fraction display is
										// off, or when a read-only value starts with "0", a
										// separator, "0" and a separator. Otherwise layout 3 draws
										// a stacked fraction. Substring throws when the string has
										// fewer than 4 characters, and the empty catch then ends
										// the draw.
										if (!fractionDisplay || (!dv.Editable && !dv.DisplayAsDecimal && renderString.Substring(0, 4) == "0" + App.NumberDecimalSeparator + "0" + App.NumberDecimalSeparator))
										{
											renderString = ConvertDecimalDelimitedToFeetInchFraction(parts, ref dv.fd);
										}
										else
										{
											drawTypeOverride = 3;
										}
										break;
									case "ft":
										// This test assumes the feet field is a single character,
										// then looks for zero inches and a zero numerator after
										// it. Any other feet value uses layout 4.
										if (!fractionDisplay || (!dv.Editable && !dv.DisplayAsDecimal && renderString.Substring(1, 5) == App.NumberDecimalSeparator + "0" + App.NumberDecimalSeparator + "0" + App.NumberDecimalSeparator))
										{
											renderString = ConvertDecimalDelimitedToFeetInchFraction(parts, ref dv.fd);
										}
										else
										{
											drawTypeOverride = 4;
										}
										break;
									default:
										// Other units follow the same test as inches, but use text
										// without inch marks, or layout 2 for a stacked fraction.
										if (!fractionDisplay || (!dv.Editable && !dv.DisplayAsDecimal && renderString.Substring(0, 4) == "0" + App.NumberDecimalSeparator + "0" + App.NumberDecimalSeparator))
										{
											renderString = ConvertDecimalDelimitedToNumberFraction(parts, ref dv.fd);
										}
										else
										{
											drawTypeOverride = 2;
										}
										break;
								}
							}
						}
						break;
				}
				// Removes a leading zero just after the label, in the order feet, then fraction,
				// then bare zero. For example, with a label L, "L0' 0-1/2" first becomes "L 0-1/2"
				// and then "L1/2".
				if (labelText.Length > 0)
				{
					if (renderString.IndexOf(labelText + "0'") >= 0)
					{
						renderString = renderString.Replace(labelText + "0'", labelText);
						if (renderString.IndexOf(labelText + " 0-") >= 0)
						{
							renderString = renderString.Replace(labelText + " 0-", labelText);
						}
					}
					else if (renderString.IndexOf(labelText + "0-") >= 0)
					{
						renderString = renderString.Replace(labelText + "0-", labelText);
					}
					else if (renderString.IndexOf(labelText + "0") >= 0)
					{
						renderString = renderString.Replace(labelText + "0", labelText);
					}
					else if (renderString.IndexOf(labelText + " 0-") >= 0)
					{
						renderString = renderString.Replace(labelText + " 0-", labelText);
					}
				}
				SizeF textSize;
				float offwidth = 3;
				// The height of one digit sets the vertical padding. Each layout then places its
				// baseline at Bottom minus text height minus padding. For example, with a
				// rectangle of top 10 and height 30 and a digit 14 high, the padding is 8 and the
				// text top lands at 18.
				textSize = graphics.MeasureString("9", displayFont);
				float top = (displayRect.Height - textSize.Height) / 2;
				bool showUnits = true;
				SolidBrush baseBrush = brush;
				// The "dec" unit key never shows its symbol. Inches and feet show a symbol only in
				// decimal form, because their fraction layouts already draw inch and feet marks.
				switch (unitsKey)
				{
						case "dec":
							showUnits = false;
							break;
						case "in":
						case "ft":
							showUnits = dv.DisplayAsDecimal;
							break;
				}
				int editPosition = dv.EditPosition;
				int fontSize = (int)displayFont.Size;
				Font bFont;
				// Large fonts with long text drop 3 points into a Tahoma font, which is disposed
				// after the switch. Layouts 1 and 4, and the left side of layouts 2 and 3, still
				// draw with displayFont.
				if ((fontSize > 15) && (renderString.Length > 11))
				{
						bFont = new System.Drawing.Font("Tahoma", fontSize - 3, displayFont.Style);
				}
				else
				{
						bFont = displayFont;
					}
					Font sFont = DrawText.GetSmallFont(bFont);
				// Layout 1 is mantissa with exponent, 2 is a fraction with units, 3 is an inch
				// fraction, and 4 is feet, inches and a fraction. 0 falls to the default text
				// layout.
				switch (drawTypeOverride)
				{
						//Decimal
					case 1:
						if (leftJustified)
						{
							float left = displayRect.Left;
							// Left to right, this draws the mantissa, then "×10", then the
							// exponent in the small font, then the units offwidth pixels further
							// on.
							textSize = graphics.MeasureString(parts[0], displayFont);
							top = displayRect.Bottom - textSize.Height - top;
							graphics.DrawString(parts[0], displayFont, brush, left, top);
							left += textSize.Width;
							textSize = graphics.MeasureString(xSymbol, displayFont);
							graphics.DrawString(xSymbol, displayFont, brush, left, top);
							left += textSize.Width;
							textSize = graphics.MeasureString(parts[1], sFont);
							graphics.DrawString(parts[1], sFont, brush, left, top);
							if (drawUnits)
							{
								if (showUnits)
								{
									left += textSize.Width + offwidth;
										RenderUnits(units, displayRect, graphics, leftJustified, left, top, displayFont, brush);
								}
							}
						}
						else //Right Side
						{
							// Right-justified, this works from the right edge toward the left. The
							// units go in first, then the exponent, the "×10" and the mantissa,
							// each one stepping left by its own width.
							float left = displayRect.Right;
											textSize = graphics.MeasureString(unitsWithoutCarat, bFont);
											top = displayRect.Bottom - textSize.Height - top;
											if (drawUnits)
											{
													if (showUnits)
												{
													if (units.Length > 0)
													{
															left -= textSize.Width;
															RenderUnits(units, displayRect, graphics, leftJustified, left, top, bFont, brush);
															left -= offwidth;
													}
												}
											}
											textSize = graphics.MeasureString(parts[1], sFont);
											left -= textSize.Width;
											graphics.DrawString(parts[1], sFont, brush, left, top);
											textSize = graphics.MeasureString(xSymbol, bFont);
											left -= textSize.Width;
											graphics.DrawString(xSymbol, bFont, brush, left, top);
											textSize = graphics.MeasureString(parts[0], bFont);
											left -= textSize.Width;
											graphics.DrawString(parts[0], bFont, brush, left, top);
						}
							break;

						//Fraction
					case 2:
					case 3:
						if (leftJustified)
						{
								// A negative numerator is made positive, and the whole part
								// becomes "-0" so that only a minus sign is drawn before the
								// fraction. Convert.ToInt32 throws on a field that is not numeric.
								if (parts[1].Substring(0, 1) == App.NegativeSign)
							{
									parts[1] = Convert.ToString(Math.Abs((Convert.ToInt32(parts[1]))));
									parts[0] = App.NegativeSign + "0";
							}
							float left = displayRect.Left;
													textSize = graphics.MeasureString(parts[0], displayFont);
											top = displayRect.Bottom - textSize.Height - top;
											// A zero whole part is skipped and takes no width. A
											// "-0" part draws only the sign, but still moves on by
											// the width of "-0".
											if (isEditable)
											{
													graphics.DrawString(parts[0], displayFont, brush, left, top);
													left += textSize.Width;
											}
											else if (parts[0] == App.NegativeSign + "0")
											{
													graphics.DrawString(App.NegativeSign, displayFont, brush, left, top);
													left += textSize.Width;
											}
											else if (parts[0] != "0")
											{
													graphics.DrawString(parts[0], displayFont, brush, left, top);
													left += textSize.Width;
											}
											if ((parts[1] != "0") || (isEditable))
											{
												// The stored denominator "0" shows as
												// dv.fractionDenominator. This rewrites parts[2] in
												// place.
												if (parts[2] == "0")
											{
													parts[2] = dv.fractionDenominator.ToString();
											}
											textSize = graphics.MeasureString(parts[1], sFont);
											float fracWidthTop = textSize.Width;
											textSize = graphics.MeasureString(parts[2], sFont);
											float fracWidthBottom = textSize.Width;
											float frac = 0;
											// The fraction cell is the wider of the numerator and
											// denominator plus 2 pixels. Both are centred in the
											// cell. For example, widths of 6 and 12 give a cell of
											// 14, with the numerator at left+4 and the denominator
											// at left+1.
											if (fracWidthTop > fracWidthBottom)
											{
													frac = fracWidthTop + 2;
											}
											else
											{
													frac = fracWidthBottom + 2;
											}
											float imaginaryLeft;
											imaginaryLeft = left + (frac / 2 - fracWidthTop / 2);
											graphics.DrawString(parts[1], sFont, brush, imaginaryLeft, top - 2);
											imaginaryLeft = left + (frac / 2 - fracWidthBottom / 2);
											graphics.DrawString(parts[2], sFont, brush, imaginaryLeft, top + 2);
											// The fraction bar sits at the vertical middle of
											// displayRect. The numerator is drawn 2 pixels above
											// the baseline and the denominator 2 pixels below it.
											int midHeight = displayRect.Height / 2 + displayRect.Top;
											graphics.DrawLine(Pens.Black, (int)left, midHeight, (int)(left + frac), midHeight);
											left += frac;
											}
											// Layout 2 draws the unit symbol after the fraction,
											// while layout 3 draws an inch mark. Layout 2 with
											// units turned off draws neither.
											if (drawUnits && drawTypeOverride == 2)
											{
													if (showUnits)
													{
													// left is already past the whole part and fraction.
													left += offwidth;
													RenderUnits(units, displayRect, graphics, leftJustified, left, top, displayFont, brush);
											}
											}
											else if (drawTypeOverride == 3)
											{
													graphics.DrawString("\"", displayFont, brush, left, top);
											}
						}
						else  //Right Side
						{
							float left = displayRect.Right;
												textSize = graphics.MeasureString(unitsWithoutCarat, displayFont);
											top = displayRect.Bottom - textSize.Height - top;
											// On the right side, the units or the inch mark take
											// the rightmost position before the fraction is placed
											// to their left.
											if (drawUnits && drawTypeOverride == 2)
											{
													if (showUnits)
													{
														left -= textSize.Width;
															RenderUnits(units, displayRect, graphics, leftJustified, left, top, displayFont, brush);
															left -= offwidth;
													}
											}
											else if (drawTypeOverride == 3)
											{
												textSize = graphics.MeasureString("\"", displayFont);
												left -= textSize.Width;
												graphics.DrawString("\"", displayFont, brush, left, top);
											}
											if ((parts[1] != "0") || (isEditable))
											{
												if (parts[2] == "0")
											{
													parts[2] = dv.fractionDenominator.ToString();
											}
											if (parts[1].Substring(0, 1) == App.NegativeSign)
											{
												parts[1] = Convert.ToString(Math.Abs((Convert.ToInt32(parts[1]))));
												parts[0] = App.NegativeSign + "0";
											}
											textSize = graphics.MeasureString(parts[1], sFont);
											float fracWidthTop = textSize.Width;
											textSize = graphics.MeasureString(parts[2], sFont);
											float fracWidthBottom = textSize.Width;
											float frac;
											// This right-side cell has no 2-pixel margin, unlike
											// the left side and layout 4.
											if (fracWidthTop > fracWidthBottom)
											{
													frac = fracWidthTop;
											}
											else
											{
													frac = fracWidthBottom;
											}
											float imaginaryLeft;
											imaginaryLeft = left - frac + (frac / 2 - fracWidthTop / 2);
											// While editing, the numerator is red at edit position
											// 1 and the denominator at position 2. The brush goes
											// back to its base colour after each one.
											if (isRedEditable && editPosition == 1)
											{
													brush = App.Brushes.Red;
											}
											graphics.DrawString(parts[1], sFont, brush, imaginaryLeft, top - 2);
											if (isRedEditable && editPosition == 1)
											{
													brush = baseBrush;
											}
											imaginaryLeft = left - frac + (frac / 2 - fracWidthBottom / 2);
											if (isRedEditable && editPosition == 2)
											{
													brush = App.Brushes.Red;
											}
											// textSize still holds the denominator's measurement
											// here, so the denominator's bottom sits 2 pixels
											// above the rectangle's bottom.
											graphics.DrawString(parts[2], sFont, brush, imaginaryLeft, displayRect.Bottom - (textSize.Height - 2));
											if (isRedEditable && editPosition == 2)
											{
													brush = baseBrush;
											}											left -= frac;
											int midHeight = displayRect.Height / 2 + displayRect.Top - 1;
											graphics.DrawLine(Pens.Black, (int)left, midHeight, (int)(left + frac), midHeight);
											}
											// Position 0 is the whole part. Nothing is drawn after
											// it, so the brush is not reset.
											if (isRedEditable && editPosition == 0)
											{
													brush = App.Brushes.Red;
											}
											textSize = graphics.MeasureString(parts[0], displayFont);
											left -= textSize.Width;
											if (isEditable)
											{
													graphics.DrawString(parts[0], displayFont, brush, left, top);
											}
											else if (parts[0] == App.NegativeSign + "0")
											{
													graphics.DrawString(App.NegativeSign, displayFont, brush, left, top);
											}
											else if (parts[0] != "0")
											{
													graphics.DrawString(parts[0], displayFont, brush, left, top);
											}
						}
							break;

						//Foot Fractional
					case 4:
						// Feet-fraction layout, split "feet.inches.num.den". drewInches
						// decides whether an inch mark is drawn.
						bool drewInches = false;
						// Negative inches or a negative numerator become positive, and the feet
						// field becomes "-0" so that only a minus sign leads the row.
						if (leftJustified)
						{
							if (parts[1].Substring(0, 1) == App.NegativeSign)
							{
									parts[1] = Convert.ToString(Math.Abs((Convert.ToInt32(parts[1]))));
									parts[0] = App.NegativeSign + "0";
							}
							if (parts[2].Substring(0, 1) == App.NegativeSign)
							{
									parts[2] = Convert.ToString(Math.Abs((Convert.ToInt32(parts[2]))));
									parts[0] = App.NegativeSign + "0";
							}
							float left = displayRect.Left;
											// The feet field is measured with its feet mark and
											// trailing space. The same width is skipped for a "-0"
											// field, where only the sign is drawn.
											textSize = graphics.MeasureString(parts[0] + "' ", displayFont);
											top = displayRect.Bottom - textSize.Height - top;
											if (isEditable)
											{
													graphics.DrawString(parts[0] + "' ", displayFont, brush, left, top);
													left += textSize.Width;
											}
											else if (parts[0] == App.NegativeSign + "0")
											{
													graphics.DrawString(App.NegativeSign, displayFont, brush, left, top);
													left += textSize.Width;
											}
											else if (parts[0] != "0")
											{
													graphics.DrawString(parts[0] + "' ", displayFont, brush, left, top);
													left += textSize.Width;
											}
											// Inches are drawn when nonzero, when editing, or when
											// RemoveZeroInches is off.
											if ((parts[1] != "0") || (isEditable) || (!App.Settings.RemoveZeroInches))
											{
												drewInches = true;
												textSize = graphics.MeasureString(parts[1], displayFont);
												graphics.DrawString(parts[1], displayFont, brush, left, top);
												left += textSize.Width;
											}
											// The fraction uses parts[2] over parts[3] in the
											// small font. Its offsets are 3 pixels, compared with
											// 2 in layouts 2 and 3.
											if ((parts[2] != "0") || (isEditable))
											{
												drewInches = true;
												if (parts[3] == "0")
											{
													parts[3] = dv.fractionDenominator.ToString();
											}
											textSize = graphics.MeasureString(parts[2], sFont);
											float fracWidthTop = textSize.Width;
											textSize = graphics.MeasureString(parts[3], sFont);
											float fracWidthBottom = textSize.Width;
											float frac = 0;
											if (fracWidthTop > fracWidthBottom)
											{
													frac = fracWidthTop + 2;
											}
											else
											{
													frac = fracWidthBottom + 2;
											}
											float imaginaryLeft;
											imaginaryLeft = left + (frac / 2 - fracWidthTop / 2);
											graphics.DrawString(parts[2], sFont, brush, imaginaryLeft, top - 3);
											imaginaryLeft = left + (frac / 2 - fracWidthBottom / 2);
											graphics.DrawString(parts[3], sFont, brush, imaginaryLeft, top + 3);
											int midHeight = displayRect.Height / 2 + displayRect.Top;
											graphics.DrawLine(Pens.Black, (int)left, midHeight, (int)(left + frac), midHeight);
											left += frac;
											}
											// The inch mark follows only when the inches or the
											// fraction were drawn.
											if (drewInches)
											{
													graphics.DrawString("\"", displayFont, brush, left, top);
											}
						}
						else  //Right Side
						{
							float left = displayRect.Right;
													textSize = graphics.MeasureString(unitsWithoutCarat, displayFont);
											top = displayRect.Bottom - textSize.Height - top;
											// The inch mark is placed first at the right edge,
											// overlapping the edge by 2 pixels. It is shown when
											// the inches or the numerator are nonzero, while
											// editing, or when zero inches are kept.
											if ((parts[1] != "0") || (parts[2] != "0") || (isEditable) || (!App.Settings.RemoveZeroInches))
											{
												drewInches = true;
												textSize = graphics.MeasureString("\"", displayFont);
												left -= (textSize.Width - 2);
												graphics.DrawString("\"", displayFont, brush, left, top);
											}
											if ((parts[2] != "0") || (isEditable))
											{
												if (parts[3] == "0")
											{
													parts[3] = dv.fractionDenominator.ToString();
											}
											// The negative-sign cleanup runs only inside the
											// fraction block, so a negative inch value with a zero
											// numerator keeps its sign.
											if (parts[1].Substring(0, 1) == App.NegativeSign)
											{
												parts[1] = Convert.ToString(Math.Abs((Convert.ToInt32(parts[1]))));
												parts[0] = App.NegativeSign + "0";
											}
											if (parts[2].Substring(0, 1) == App.NegativeSign)
											{
												parts[2] = Convert.ToString(Math.Abs((Convert.ToInt32(parts[2]))));
												parts[0] = App.NegativeSign + "0";
											}
											textSize = graphics.MeasureString(parts[2], sFont);
											float fracWidthTop = textSize.Width;
											textSize = graphics.MeasureString(parts[3], sFont);
											float fracWidthBottom = textSize.Width;
											float frac;
											if (fracWidthTop > fracWidthBottom)
											{
													frac = fracWidthTop + 2;
											}
											else
											{
													frac = fracWidthBottom + 2;
											}
											float imaginaryLeft;
											imaginaryLeft = left - frac + (frac / 2 - fracWidthTop / 2);
											// Edit positions 2 and 3 mark the numerator and
											// denominator in red, position 1 marks the inches and
											// position 0 marks the feet.
											if (isRedEditable && editPosition == 2)
											{
													brush = App.Brushes.Red;
											}
											graphics.DrawString(parts[2], sFont, brush, imaginaryLeft, top - 2);
											if (isRedEditable && editPosition == 2)
											{
													brush = baseBrush;
											}
											imaginaryLeft = left - frac + (frac / 2 - fracWidthBottom / 2);
											if (isRedEditable && editPosition == 3)
											{
													brush = App.Brushes.Red;
											}
											graphics.DrawString(parts[3], sFont, brush, imaginaryLeft, displayRect.Bottom - (textSize.Height - 2));
											if (isRedEditable && editPosition == 3)
											{
													brush = baseBrush;
											}											left -= frac;
											int midHeight = displayRect.Height / 2 + displayRect.Top - 1;
											graphics.DrawLine(Pens.Black, (int)left, midHeight, (int)(left + frac), midHeight);
											}
											// Space for the inches is reserved whenever the inch
											// mark or the fraction was drawn, even if the
											// zero-inch rule below then skips drawing the digits.
											if (drewInches)
											{
													textSize = graphics.MeasureString(parts[1], displayFont);
											left -= textSize.Width;
											}
											if (isRedEditable && editPosition == 1)
											{
													brush = App.Brushes.Red;
											}
											// The inch digits follow the same rule as the left
											// side: they are drawn while editing, when zero inches
											// are kept, or when they are nonzero.
											if ((isEditable) || (!App.Settings.RemoveZeroInches))
											{
													graphics.DrawString(parts[1], displayFont, brush, left, top);
											}
											else if (parts[1] != "0")
											{
													graphics.DrawString(parts[1], displayFont, brush, left, top);
											}
											if (isRedEditable && editPosition == 1)
											{
													brush = baseBrush;
											}
											if (isRedEditable && editPosition == 0)
											{
													brush = App.Brushes.Red;
											}
											// This uses the same feet rule as the left side: a
											// zero is skipped, and "-0" draws only the minus sign
											// within the width measured for it.
											textSize = graphics.MeasureString(parts[0] + "' ", displayFont);
											left -= textSize.Width;
											if (isEditable)
											{
													graphics.DrawString(parts[0] + "' ", displayFont, brush, left, top);
											}
											else if (parts[0] == App.NegativeSign + "0")
											{
													graphics.DrawString(App.NegativeSign, displayFont, brush, left, top);
											}
											else if (parts[0] != "0")
											{
													graphics.DrawString(parts[0] + "' ", displayFont, brush, left, top);
											}
						}
							break;

						default:
						// A caret in the units or in the string hands the whole text, with units
						// appended, to DrawText.DrawString. Its return value becomes the measured
						// width.
						if (units.IndexOf("^") > 0 || renderString.IndexOf("^") > 0)
						{
								if (drawUnits)
								{
										if (showUnits)
									{
											renderString = renderString + " " + units;
									}
								}
								if (leftJustified)
								{
										measuredTextWidth = DrawText.DrawString(graphics, renderString, displayFont, brush, displayRect, Enums.ContentAlignment.MiddleLeft, false, false);
								}
								else
								{
										// Right-justified text longer than 14 characters with a
										// font above 15 points uses a Tahoma font 3 points
										// smaller, disposed straight after the draw.
										if ((fontSize > 15) && (renderString.Length > 14))
									{
											Font smallerFont = new System.Drawing.Font("Tahoma", fontSize - 3, displayFont.Style);
											measuredTextWidth = DrawText.DrawString(graphics, renderString, smallerFont, brush, displayRect, Enums.ContentAlignment.MiddleRight, false, false);
											smallerFont.Dispose();
									}
									else
									{
											measuredTextWidth = DrawText.DrawString(graphics, renderString, displayFont, brush, displayRect, Enums.ContentAlignment.MiddleRight, false, false);
									}
								}
						}
						else
						{
								// Plain text is measured in bFont, and that width is what the
								// method returns.
								textSize = graphics.MeasureString(renderString, bFont);
							float numberWidth = textSize.Width;
							top = displayRect.Bottom - textSize.Height - top;
							if (leftJustified)
							{
									float left = displayRect.Left;
									graphics.DrawString(renderString, bFont, brush, left, top);
									if (drawUnits)
									{
											if (showUnits)
										{
											left += numberWidth + offwidth;
												RenderUnits(units, displayRect, graphics, leftJustified, left, top, bFont, brush);
										}
									}
							}
							else
							{
									float left = displayRect.Right;
									if (drawUnits)
									{
											if (showUnits)
										{
											if (units.Length > 0)
											{
													textSize = graphics.MeasureString(unitsWithoutCarat, bFont);
												float UnitWidth = textSize.Width;
												// Space for the units is reserved first. For
												// example, with the right edge at 200, a unit width
												// of 20 and a number width of 50, the number starts
												// at 124 and the units at 180.
												left -= ((offwidth + UnitWidth) + 3);
											}
										}
									}
									left -= numberWidth;
									if (!isRedEditable)
									{
											graphics.DrawString(renderString, bFont, brush, left, top);
									}
									else
									{
											// An editable value in a non-decimal form draws its
											// segment at the edit position in red.
											RenderActivePart(graphics, editPosition, renderString, bFont, brush, left, top);
									}
									if (drawUnits)
									{
											if (showUnits)
										{
											if (units.Length > 0)
											{
													left += (numberWidth + offwidth + 3);
													RenderUnits(units, displayRect, graphics, leftJustified, left, top, bFont, brush);
											}
										}
									}
							}
							measuredTextWidth = numberWidth;
						}
							break;
				}
				// A font made smaller above belongs to this draw alone.
				if (bFont != displayFont)
				{
					bFont.Dispose();
				}
			}
			catch
			{
			}
			// This is 0 unless the default layout ran to the end, or an exception came after the
			// width was set.
			return measuredTextWidth;
			}
			#endregion
			/// <summary>
			/// Splits renderString at ":" and, once no ":" is left, at the decimal separator.
			/// Segment activePart is drawn in red and the text before and after it with brush. For
			/// example, "1:02:03" with activePart 1 draws "1:" in brush, "02" in red and ":03" in
			/// brush. An index past the last segment colours the final segment.
			/// </summary>
			public static void RenderActivePart(Graphics graphics, int activePart, string renderString, System.Drawing.Font displayFont, SolidBrush brush, float left, float top)
			{
			int startPosition = 0;
			int startIndex = 0;
			int endIndex = renderString.Length - 1;
			int partPosition = 0;
			do
			{
					// Colons are searched first from the current start, so in "1:02:03.500" the
					// millisecond field is segment 3.
					startPosition = renderString.IndexOf(":", startIndex);
				if (startPosition < 0)
				{
					startPosition = renderString.IndexOf(App.NumberDecimalSeparator, startIndex);
				}
				// A separator at index 0 or none found ends the scan, and the segment reaches the
				// end of the string.
				if (startPosition > 0)
				{
						if (partPosition < activePart)
					{
							startIndex = startPosition + 1;
						partPosition = partPosition + 1;
					}
					else
					{
							endIndex = startPosition - 1;
						break;
					}
				}
			}
			while (startPosition > 0);
			SizeF textSize = graphics.MeasureString(renderString, displayFont);
			if (startIndex > 0)
			{
					string startRender = renderString.Substring(0, startIndex);
				textSize = graphics.MeasureString(startRender, displayFont);
				graphics.DrawString(startRender, displayFont, brush, left, top);
				left += textSize.Width;
			}
			SolidBrush redBrush = App.Brushes.Red;
			// This red span runs from startIndex to endIndex inclusive, with endIndex placed just
			// before the separator that ends the segment.
			string redPart = renderString.Substring(startIndex, endIndex - startIndex + 1);
			textSize = graphics.MeasureString(redPart, displayFont);
			graphics.DrawString(redPart, displayFont, redBrush, left, top);
			left += textSize.Width;
			// The remaining text keeps its leading separator and is drawn in brush after the red
			// part.
			if (endIndex < renderString.Length - 1)
			{
					string endRender = renderString.Substring(endIndex + 1);
				textSize = graphics.MeasureString(endRender, displayFont);
				graphics.DrawString(endRender, displayFont, brush, left, top);
			}
			}
			/// <summary>
			/// Returns the value as plain text, using the same unit rules as RenderDimensionalValue
			/// but drawing nothing. It returns an empty string for null. Inches and feet always
			/// become feet-inch text with no unit symbol. Other fraction units always become text
			/// fractions, whatever the fraction-display setting.
			/// </summary>
			public static string CleanupDisplayText(DimensionalValue dv)
			{
			string Result = "";
			if (dv != null)
			{
					string renderString = dv.ToString();
				string units = "";
				string unitsKey = "";
				if (dv.UnitDefinition != null)
				{
						units = dv.UnitSymbol;
					unitsKey = dv.UnitDefinition.Symbol.ToLower();
				}
				else if (dv.SIValue == 0)
				{
						renderString = "";
				}
				string[] parts = renderString.Split(App.NumberDecimalSeparator.ToCharArray());
				string xSymbol = "×10";
				//Apply global settings
				switch (unitsKey)
				{
						case "bin":
						case "oct":
						case "hex":
							break;
						default:
							if (dv.UnitDefinition != null)
							{
								if (dv.DisplayAsDecimal)
								{
									if (renderString.IndexOf("X") > 0)
									{
										renderString = renderString.Replace("X", "X^") + "^";
										renderString = renderString.Replace("X", xSymbol);
									}
								}
								else
								{
									switch (unitsKey)
									{
										case "deg":
											break;
										case "min":
										case "hr":
										case "s":
											if (App.Settings.DisplayMillisecondsOnTimeValues)
											{
												int DecIndex = renderString.LastIndexOf(App.NumberDecimalSeparator);
												if (DecIndex > 1)
												{
													renderString = renderString.Substring(0, DecIndex).Replace(App.NumberDecimalSeparator, ":") + renderString.Substring(DecIndex);
												}
											}
											else
											{
												renderString = renderString.Replace(App.NumberDecimalSeparator, ":");
											}
											break;
										case "in":
										case "ft":
											// The inch and feet marks stand in for the unit, so
											// the unit symbol is cleared.
											renderString = ConvertDecimalDelimitedToFeetInchFraction(parts, ref dv.fd);
											units = "";
											break;
										default:
											renderString = ConvertDecimalDelimitedToNumberFraction(parts, ref dv.fd);
											break;
									}
								}
							}
							break;
				}
				// Removing "^ " drops a caret that is followed by a space, such as the caret
				// closing the exponent. For example, "1.5×10^3^" with units "m" becomes "1.5×10^3
				// m". Trim also clears the space left by an empty unit.
				Result = renderString + " " + units + " ";
				Result = Result.Replace("^ ", " ").Trim();
			}
			return Result.Trim();
			}
	}
}
