/*
 * Holds the options for the print letters report, each value except the range type kept in an
 * attribute object. Every option is exposed both as its attribute and as a plain value property
 * that reads and writes through that same attribute. PreviewInWord starts true and Prt starts
 * false.
 */
using System;

/// <summary>
/// The values that are used to run the print letters report
/// </summary>
namespace SYMETRO.Entities
{
	public class PrintLettersParameters 
	{
		private StringAttribute letterType;
		private StringAttribute attendanceType;
		private BoolAttribute previewInWord;
		/// <summary>
		/// A plain enum field with no attribute wrapper. It holds the enum's default value until it
		/// is assigned.
		/// </summary>
		private ReportValueRangeEnum valueRange;
		private IntegerAttribute valueRangeMin;
		private IntegerAttribute valueRangeMax;
		private IntegerAttribute lateCodesValue;
		private StringAttribute codes;
		private BoolAttribute prt;

		/// <summary>
		/// The value defaults are set after all attributes exist. PreviewInWordAttribute returns
		/// previewInWord, so it must already have been created.
		/// </summary>
		public PrintLettersParameters(InformationDomainEnum informationDomain)
		{
			previewInWord = new BoolAttribute(informationDomain);
			valueRangeMin = new IntegerAttribute(0,informationDomain);
			valueRangeMax = new IntegerAttribute(0,informationDomain);
			lateCodesValue = new IntegerAttribute(0,informationDomain);
			codes = new StringAttribute(informationDomain);
			letterType = new StringAttribute(informationDomain);
			attendanceType =  new StringAttribute(informationDomain);
			prt = new BoolAttribute(informationDomain);

			PreviewInWordAttribute.Value = true;
			prt.Value = false;
		}
		#region Attribute Getters
		public StringAttribute LetterTypeAttribute
		{
			get
			{
				return letterType;
			}
		}
		public StringAttribute 	AttendanceTypeAttribute
		{
			get
			{
				return attendanceType;
			}
		}
		public BoolAttribute PreviewInWordAttribute
		{
			get
			{
				return previewInWord;
			}
		}
		public IntegerAttribute ValueRangeMinAttribute
		{
			get
			{
				return valueRangeMin;
			}
		}
		public IntegerAttribute ValueRangeMaxAttribute
		{
			get
			{
				return valueRangeMax;
			}
		}
		public IntegerAttribute LateCodesValueAttribute
		{
			get
			{
				return lateCodesValue;
			}
		}
		public StringAttribute CodesAttribute
		{
			get
			{
				return codes;
			}
		}

		public BoolAttribute PrtAttribute
		{
			get
			{
				return prt;
			}
		}
		#endregion
		# region Attribute Setters
		/// <summary>
		/// These properties read and write the Value of the same attribute instances the getters
		/// above return, so a change made through either route is seen by the other.
		/// </summary>
		public string LetterType
		{
			get
			{
				return letterType.Value;
			}
			set
			{
				letterType.Value=value;
			}
		}
		public string AttendanceType
		{
			get
			{
				return attendanceType.Value;
			}
			set
			{
				attendanceType.Value=value;
			}
		}

		public bool PreviewInWord
		{
			get
			{
				return previewInWord.Value;
			}
			set
			{
				previewInWord.Value=value;
			}
		}

		public ReportValueRangeEnum ValueRange
		{
			get
			{
				return valueRange;
			}
			set
			{
				valueRange=value;
			}
		}

		public int ValueRangeMin
		{
			get
			{
				return valueRangeMin.Value;
			}
			set
			{
				valueRangeMin.Value=value;
			}
		
		}

		public int ValueRangeMax
		{
			get
			{
				return valueRangeMax.Value;
			}
			set
			{
				valueRangeMax.Value=value;
			}
		}

		public int LateCodesValue
		{
			get
			{
				return lateCodesValue.Value;
			}
			set
			{
				lateCodesValue.Value=value;
			}
		}
		public string Codes
		{
			get
			{
				return codes.Value;
			}
			set
			{
				codes.Value=value;
			}
		}

		public bool Prt
		{
			get
			{
				return prt.Value;
			}
			set
			{
				prt.Value=value;
			}
		}
		#endregion
	}
}
