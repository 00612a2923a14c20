/*
 * Carries the register data and view style chosen for printing a taken register, on top of the
 * report parameters inherited from ATWReportParams.
 */
namespace SYMETRO.Entities
{
	public class TakeRegisterPrintParams : ATWReportParams
	{
        private IRegisterData _registerData;
        private RegisterView _viewStyle;

        public TakeRegisterPrintParams(InformationDomainEnum informationDomain) : base( informationDomain )
        {}

        public IRegisterData RegisterData
        {
            get {return _registerData;}
            set {_registerData = value;}
        }

        public RegisterView ViewStyle
        {
            get {return _viewStyle;}
            set {_viewStyle = value;}
        }

	}
}
