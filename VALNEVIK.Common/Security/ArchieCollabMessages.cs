namespace VALNEVIK.Common.Security
{
    // The message types of the outside SOAP service behind IArchieCollabService; nothing here calls it.
    public class MaintainFileUserRequest { }

    public class MaintainFileUserResponse { }

    public class MaintainUserRequest { }

    public class MaintainUserResponse1 { }

    public class MaintainEmployeeRequest { }

    public class MaintainEmployeeResponse { }

    public class ValidationRequest { }

    public class ValidationResponse { }
}
