/*
 * Groups enum types nested inside a class whose only other member is an empty constructor, so
 * callers refer to them as Enums.eFindType, Enums.YesNo and so on. Most enums take default
 * numbering from 0 in declaration order. eHomeType, YesNo, EnumListType and ExtraFieldGroupEnum
 * set explicit values, and SearchOptions is a bit-flag set.
 */
namespace VALNEVIK.Central.Common
{
    /// <summary>
    /// Summary description for Enums.
    /// </summary>
    public class Enums
    {
        public Enums()
        {
        }

        /// <summary>
        /// eFindType Enum
        /// </summary>
        public enum eFindType
        {
            None,
            Clients,
            ContactsAndClients,
            Contacts,
            Suppliers,
            Assignments,
            Employee,
            TaskCode,
            NominalCode,
            Partner,
            Office,
            Department,
            Company,
            Centre,
            EmployeeCategory,
            /// <summary>
            /// LastElement has the value 15, and the four members declared after it take the values
            /// 16 to 19.
            /// </summary>
            LastElement,
            EmployeeEnforce,
            SecurityGroups,
            AssignTypes,
            FamilyGroup
        }


        /// <summary>
        /// eDefaultView Enum
        /// </summary>
        public enum eDefaultView
        {
            HomepageView,
            FindContacts,
            FindClients,
            FindSuppliers,
            FindAssignments,
            FindEmployees,
            SmartReports,
            FindDmDocuments,
            Intranet,
            ToDo
        }

        /// <summary>
        /// eHomeType Enum
        /// </summary>
        public enum eHomeType
        {
            /// <summary>
            /// The values are explicit, so declaration order does not matter:
            /// AEHome_PracticeManager is 0, which makes it default(eHomeType), and MyHome is 1.
            /// </summary>
            MyHome = 1,
            AEHome_PracticeManager = 0,
            AEHome_JobManager = 2,
            AEHome_ToDo = 3
        }

        public enum eAEHomeType
        {
            /// <summary>
            /// These members are numbered 0, 1 and 2, which do not line up with the AEHome_ values
            /// in eHomeType (0, 2 and 3). Casting between the two enums therefore does not map one
            /// to the other.
            /// </summary>
            PracticeManagerHome,
            JobManagerHome,
            ToDoHome
        }

        /// <summary>
        /// EntityType
        /// </summary>
        public enum EntityType
        {
            Contact,
            Client,
            Employee,
            Supplier
        }

        public enum MaintenanceTable
        {
            Constraints,
            Columns,
            UITableProperties,
            UIColumnProperties,
            TableData,
            ForeignKeyTable
        }

        public enum YesNo
        {
            No = 0,
            Yes = 1
        }

        public enum EnumListType
        {
            StaticList = 0,
            DynamicList = 1
        }
        public enum ExtraFieldGroupEnum
        {
            None = 0,
            Assignment = 1,
            Contact = 2,
            Employee = 3
        }
        //Pin Authentication
        public enum PinTypeEnum
        {
            SmartReports,
            AdvancedAssignments,
            AdvancedBilling,
            Suppliers,
            Teams,
            AdvancedEmployees
        }
        public enum ProfEditionEnum
        {
            NoPinPresent,
            InvalidPin,
            ProfessionEdition
        }

        /// <summary>
        /// SearchOptions
        /// </summary>
        [System.Flags]
        public enum SearchOptions
        {
            /// <summary>
            /// Each member is a distinct power of two, so they combine: SearchClosedAssign |
            /// SearchModal is 17. No member is named for 0, which means "no options".
            /// </summary>
            SearchClosedAssign = 1,
            SearchIncludeInactiveEmployees = 2,
            SearchEmployeeEnforce = 4,
            SearchCompletedJobs = 8,
            SearchModal = 16
        }

        public enum TopTenEnum
        {
            TopTenDebtors,
            TopTenWip,
            TopTenExposure,
            TopTenEmployees
        }


    }
}
