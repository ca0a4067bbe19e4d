using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Valsara.Advantage.Controls;
using Valsara.Advantage.Enums;

namespace Valsara.Advantage.Solvers
{
	using Solvers = Valsara.Advantage.Enums.Solvers;

	/// <summary>
	/// One solver: its fields, the pad naming them and a label for each value. A tap on a pad row
	/// selects that field; setting a field recomputes every field that follows from the known ones.
	/// </summary>
	public class SolverBaseControl : Control
	{
		private Solvers solverType;
		private SolverField[] fields = new SolverField[0];
		private char[] kinds;
		private bool[] computedOnly;
		private int[] setOrder;
		private int setCount;
		private int freedom;
		private int[] group;
		private int groupCap;
		private CalcListImagePad pad;
		private CalcLabel[] labels;
		private int selected;

		public SolverBaseControl(Solvers solverType)
		{
			this.solverType = solverType;
			Name = Names.GetName(solverType);
			BackColor = Color.White;
			string[] spec = SolverMath.Fields(solverType);
			freedom = SolverMath.Freedom(solverType, out group, out groupCap);
			fields = new SolverField[spec.Length];
			kinds = new char[spec.Length];
			computedOnly = new bool[spec.Length];
			setOrder = new int[spec.Length];

			pad = new CalcListImagePad(this, Names.GetBareName(solverType));
			pad.ListItemPressed += new ListImagePadEventHandler(pad_ListItemPressed);
			Bounds = new Rectangle(0, 0, 240, pad.Height);
			labels = new CalcLabel[spec.Length];
			for (int i = 0; i < spec.Length; i++)
			{
				string[] p = spec[i].Split('|');
				computedOnly[i] = p[0].StartsWith("=");
				fields[i] = new SolverField(p[0].TrimStart('='));
				kinds[i] = p[1][0];
				labels[i] = new CalcLabel(this, pad.Width, i * pad.ItemHeight, Width - pad.Width, pad.ItemHeight);
				labels[i].LabelData = fields[i];
				labels[i].Index = i;
			}
			LoadValues();
			SelectedIndex = 0;
		}

		/// <summary>Which solver this is.</summary>
		public Solvers SolverType
		{
			get {return solverType;}
		}

		/// <summary>The fields, in pad order.</summary>
		public SolverField[] Fields
		{
			get {return fields;}
		}

		/// <summary>Row of the selected field.</summary>
		public int SelectedIndex
		{
			get {return selected;}
			set
			{
				selected = value;
				for (int i = 0; i < labels.Length; i++)
					labels[i].Selected = (i == value);
			}
		}

		/// <summary>The selected field.</summary>
		public SolverField SelectedField
		{
			get {return fields[selected];}
		}

		private void pad_ListItemPressed(object sender, ListImagePadEventArgs e)
		{
			if (e.SelectedListItem < fields.Length)
			{
				App.KeyClick();
				SelectedIndex = e.SelectedListItem;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			if (labels != null)
			{
				foreach (CalcLabel l in labels)
					l.Width = Width - pad.Width;
			}
			base.OnResize(e);
		}

		/// <summary>
		/// Sets the selected field to a copy of value and recomputes the others. The value must be
		/// of the field's quantity (a plain number takes the field's default unit); a mismatch, a
		/// computed-only row or no value is refused (false).
		/// </summary>
		public bool SetValue(DimensionalValue value)
		{
			if (value == null || computedOnly[selected])
				return false;
			DimensionalValue dv = FitValue(value, kinds[selected]);
			if (dv == null)
				return false;
			fields[selected].DimensionalValue = dv;
			fields[selected].Known = true;
			setOrder[selected] = ++setCount;
			// Setting more fields than the solver has measures would over-determine it: the
			// fields set longest ago give way and are computed again.
			while (CountKnown(group) > groupCap)
				fields[OldestKnown(group)].Known = false;
			while (CountKnown(null) > freedom)
				fields[OldestKnown(null)].Known = false;
			Solve();
			return true;
		}

		/// <summary>Empties every field.</summary>
		public void Clear()
		{
			for (int i = 0; i < fields.Length; i++)
			{
				fields[i].DimensionalValue = null;
				fields[i].Known = false;
				setOrder[i] = 0;
			}
			RefreshLabels();
		}

		/// <summary>
		/// A copy of value for a field of this kind, or null when its quantity does not fit.
		/// </summary>
		private DimensionalValue FitValue(DimensionalValue value, char kind)
		{
			DimensionalValue dv = value.Copy();
			dv.Editable = false;
			dv.EditText = null;
			UnitDefinition ud = value.UnitDefinition;
			bool plain = (ud == null || ud.QuantityType.Name == "Number");
			if (!plain)
				return (ud.QuantityType.Name == QuantityName(kind)) ? dv : null;
			if (ud == null)
				dv.UnitDefinition = App.QuantityTypes["Number"].UnitDefinitions["DEC"];
			// Plain numbers stay plain in number and money fields.
			if (kind == 'N' || kind == 'M')
				return dv;
			dv.UnitDefinition = DefaultUnit(kind);
			dv.SetValueForCurrentUnits(value.Value, false);
			return dv;
		}

		private static string QuantityName(char kind)
		{
			switch (kind)
			{
				case 'L':	return "Length";
				case 'A':	return "Area";
				case 'V':	return "Volume";
				case 'G':	return "Angle";
				case 'M':	return "Currency";
				case 'P':	return "Percent";
				default:	return "Number";
			}
		}

		private static UnitDefinition DefaultUnit(char kind)
		{
			switch (kind)
			{
				case 'G':	return App.QuantityTypes["Angle"].UnitDefinitions["deg"];
				case 'P':	return App.QuantityTypes["Percent"].UnitDefinitions["%"];
				case 'N':
				case 'M':	return App.QuantityTypes["Number"].UnitDefinitions["DEC"];
				default:	return UnitTables.DefaultUnit(App.QuantityTypes[QuantityName(kind)]);
			}
		}

		private int CountKnown(int[] among)
		{
			int n = 0;
			for (int i = 0; i < fields.Length; i++)
			{
				if (fields[i].Known && (among == null || Array.IndexOf(among, i) >= 0))
					n++;
			}
			return n;
		}

		private int OldestKnown(int[] among)
		{
			int oldest = -1;
			for (int i = 0; i < fields.Length; i++)
			{
				if (fields[i].Known && (among == null || Array.IndexOf(among, i) >= 0)
					&& (oldest < 0 || setOrder[i] < setOrder[oldest]))
					oldest = i;
			}
			return oldest;
		}

		/// <summary>The known field of these kinds set last, or -1.</summary>
		private int NewestKnown(string ofKinds)
		{
			int newest = -1;
			for (int i = 0; i < fields.Length; i++)
			{
				if (fields[i].Known && ofKinds.IndexOf(kinds[i]) >= 0 && (newest < 0 || setOrder[i] > setOrder[newest]))
					newest = i;
			}
			return newest;
		}

		/// <summary>
		/// Replaces the computed fields with what follows from the known ones: lengths in the unit
		/// of the length set last (areas in it squared, volumes cubed), angles in deg, money in the
		/// unit of the money set last.
		/// </summary>
		private void Solve()
		{
			double[] v = new double[fields.Length];
			bool[] has = new bool[fields.Length];
			for (int i = 0; i < fields.Length; i++)
			{
				if (fields[i].Known)
				{
					v[i] = fields[i].DimensionalValue.SIValue;
					has[i] = true;
				}
				else
					fields[i].DimensionalValue = null;
			}
			SolverMath.Solve(solverType, v, has);

			UnitDefinition[] units = new UnitDefinition[3];
			DimensionalValue lengthBasis = null;
			int lengthField = NewestKnown("LAV");
			if (lengthField >= 0)
			{
				lengthBasis = fields[lengthField].DimensionalValue;
				int power = "LAV".IndexOf(kinds[lengthField]) + 1;
				units[power - 1] = lengthBasis.UnitDefinition;
				if (power > 1)
					units[0] = DimensionalMath.UnitFor(App.QuantityTypes["Length"].Dimensions,
						Math.Pow(lengthBasis.UnitDefinition.Factor, 1.0 / power), null);
			}
			else
				units[0] = DefaultUnit('L');
			string[] names = new string[] {"Length", "Area", "Volume"};
			for (int p = 2; p <= 3; p++)
			{
				if (units[p - 1] == null)
					units[p - 1] = DimensionalMath.UnitFor(App.QuantityTypes[names[p - 1]].Dimensions,
						Math.Pow(units[0].Factor, p), units[0].Symbol + "^" + p);
			}
			int moneyField = NewestKnown("M");
			UnitDefinition money = (moneyField >= 0) ? fields[moneyField].DimensionalValue.UnitDefinition : DefaultUnit('M');

			for (int i = 0; i < fields.Length; i++)
			{
				if (fields[i].Known || !has[i])
					continue;
				int index = "LAV".IndexOf(kinds[i]);
				UnitDefinition ud = (index >= 0) ? units[index] : (kinds[i] == 'M') ? money : DefaultUnit(kinds[i]);
				DimensionalValue dv = new DimensionalValue(v[i], ud, false, 0, true);
				if (kinds[i] == 'L' && lengthBasis != null)
				{
					// computed lengths show like the length they follow from (fraction or decimal)
					dv.fd = lengthBasis.fd;
					dv.DisplayAsDecimal = lengthBasis.DisplayAsDecimal;
				}
				fields[i].DimensionalValue = dv;
			}
			RefreshLabels();
		}

		private void RefreshLabels()
		{
			foreach (CalcLabel l in labels)
				l.Invalidate();
		}

		private string FileName()
		{
			return App.DataPath(Names.GetBareName(solverType) + ".txt");
		}

		/// <summary>
		/// Saves the field values to the data folder: one line per field with the SI value, unit
		/// symbol, fraction denominator, decimal display and known flag (empty for an empty field).
		/// </summary>
		public void SaveValues()
		{
			StreamWriter sw = new StreamWriter(FileName());
			try
			{
				foreach (SolverField f in fields)
				{
					DimensionalValue dv = f.DimensionalValue;
					if (dv == null)
						sw.WriteLine("");
					else
						sw.WriteLine(dv.SIValue.ToString("R", CultureInfo.InvariantCulture) + "|" + dv.UnitSymbol + "|"
							+ dv.fd.ToString(CultureInfo.InvariantCulture) + "|" + dv.DisplayAsDecimal + "|" + f.Known);
				}
			}
			finally
			{
				sw.Close();
			}
		}

		/// <summary>Reads the values SaveValues wrote, if there are any.</summary>
		private void LoadValues()
		{
			string path = FileName();
			if (!File.Exists(path))
				return;
			StreamReader sr = new StreamReader(path);
			try
			{
				for (int i = 0; i < fields.Length; i++)
				{
					string line = sr.ReadLine();
					if (line == null)
						break;
					string[] p = line.Split('|');
					if (p.Length < 5)
						continue;
					fields[i].DimensionalValue = new DimensionalValue(Double.Parse(p[0], CultureInfo.InvariantCulture),
						DimensionalMath.GetUnitDefinition(p[1]), false, Int32.Parse(p[2], CultureInfo.InvariantCulture), Boolean.Parse(p[3]));
					fields[i].Known = Boolean.Parse(p[4]);
					if (fields[i].Known)
						setOrder[i] = ++setCount;
				}
			}
			finally
			{
				sr.Close();
			}
		}
	}
}
