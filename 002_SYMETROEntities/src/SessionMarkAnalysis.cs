/*
 * Extends PersonMarkAnalysis with a session type and a base group ID read from the same row. Both
 * are exposed as attributes and as plain values.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class SessionMarkAnalysis:PersonMarkAnalysis
	{
		private StringAttribute session_type;
		private IntegerAttribute basegroupID;
		public SessionMarkAnalysis ( DataRow row, InformationDomainEnum informationDomain )
			:base ( row, informationDomain )
		{
			// The base constructor has already run with this row by the time this check is
			// reached.
			if( row == null )
			{
				throw new ArgumentNullException ( "row" );
			}

			// These two attributes use InformationDomainEnum.All rather than the domain passed in.
			session_type = new StringAttribute(0,30,InformationDomainEnum.All);
			basegroupID = new IntegerAttribute(0,InformationDomainEnum.All);

			SqlBinding.BindAttribute ( row, "session_type", session_type );
			SqlBinding.BindAttribute(row, "BaseGroupID", basegroupID);


			
   
		}
      
		public StringAttribute SessionTypeAttribute
		{
			get
			{
				return session_type;
			}
		}

        public IntegerAttribute BaseGroupIDAttribute
        {
            get
            {
                return basegroupID;
            }
        }

		public string SessionType
		{
			get
			{
				return (string)session_type.Value.ToString();
			}
		}
        
        public int BaseGroupID
        {
            get
            {
                return basegroupID.Value;
            }
        }

		
	}
}
