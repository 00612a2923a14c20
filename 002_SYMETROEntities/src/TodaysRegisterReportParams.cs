/*
 * Adds the chosen view type to the inherited ATWReportParams parameters for today's register
 * report.
 */
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Summary description for TodaysRegisterParams.
    /// </summary>
    public class TodaysRegisterReportParams : ATWReportParams
    {
        private ViewTypeEnum m_ViewType;        
        
        public TodaysRegisterReportParams(InformationDomainEnum informationDomain) : base( informationDomain )
        {  
        }

        public ViewTypeEnum ViewType
        {
            get{return m_ViewType;}
            set{m_ViewType = value;}
        }
    }
}
