using System;
using System.Data;
using Cylaza.Sysatro.CAS.Core;

namespace Cylaza.Sysatro.CAS.Domain
{
    public class UserProfileBLL
    {
        public DataTable RetrieveAsDt() { throw new NotImplementedException(); }
    }

    public class DoctorBLL
    {
        public DataTable RetrieveAsDt() { throw new NotImplementedException(); }
    }

    public class MenuBLL
    {
        public DataTable GetUserMenuData(string hoCode, string userCode, string userName, string module, string menuType, string menuUniqueId) { throw new NotImplementedException(); }
    }

    public class MultiHospitalBLL
    {
        public DataTable RetrieveAsDt(Criteria criteria) { throw new NotImplementedException(); }
    }
}
