using System;
using System.Windows.Forms;

namespace XM_Net_Konfigurator
{

	/// <summary>
	/// Klasse stellt ein CFG-Byte als Byte und einzelne Bits als CheckBoxen dar
	/// </summary>
	public class CFGByte
	{
		private CheckBox[] Bit = new CheckBox[8];

		/// <summary>
		/// Konstruktor des Byte
		/// </summary>
		/// <param name="CheckBoxen">Die CheckboxAL</param>
		public CFGByte(System.Collections.ArrayList CheckBoxen)
		{
			// With a list that does not hold exactly eight entries the array stays all null, and
			// any later Value get or set throws a NullReferenceException.
			if(CheckBoxen.Count != 8)
			{
				return;
			}
				
			for(int i = 0; i < 8; i++)
			{
				// List order defines bit order: entry 0 is the lowest bit, entry 7 the highest.
				Bit[i] = (CheckBox)CheckBoxen[i];
			}
		}// Konstruktor

		/// <summary>
		/// Property Value
		/// </summary>
		public byte Value
		{
			get
			{
				// Each checked box adds its bit weight; the sum never exceeds 255, for example
				// boxes 0, 2 and 7 give 1 + 4 + 128 = 133.
				byte Ret = 0;
				if(Bit[0].Checked) Ret = (byte) ( Ret +  1);
				if(Bit[1].Checked) Ret = (byte) ( Ret +  2);
				if(Bit[2].Checked) Ret = (byte) ( Ret +  4);
				if(Bit[3].Checked) Ret = (byte) ( Ret +  8);
				if(Bit[4].Checked) Ret = (byte) ( Ret + 16);
				if(Bit[5].Checked) Ret = (byte) ( Ret + 32);
				if(Bit[6].Checked) Ret = (byte) ( Ret + 64);
				if(Bit[7].Checked) Ret = (byte) ( Ret + 128); 
				return Ret;
			}
			set
			{
				// Every box is overwritten, so bits that are clear in the value uncheck their box;
				// 0x85 checks boxes 0, 2 and 7 and unchecks the rest.
				Bit[0].Checked = ((value & 0x01) > 0);
				Bit[1].Checked = ((value & 0x02) > 0);
				Bit[2].Checked = ((value & 0x04) > 0);
				Bit[3].Checked = ((value & 0x08) > 0);
				Bit[4].Checked = ((value & 0x10) > 0);
				Bit[5].Checked = ((value & 0x20) > 0);
				Bit[6].Checked = ((value & 0x40) > 0);
				Bit[7].Checked = ((value & 0x80) > 0);
			
			}
		}
	}
}
