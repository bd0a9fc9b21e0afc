/*
 * Small master-data lookups for the print page: users, doctors, a user's menu rights, and
 * hospitals filtered by a Criteria. Each one runs a single LabDb query and returns the rows as a
 * DataTable, with some columns renamed for the page.
 */
using System.Collections.Generic;
using System.Data;
using Cylaza.Sysatro.CAS.Core;

namespace Cylaza.Sysatro.CAS.Domain
{
    public class UserProfileBLL
    {
        public DataTable RetrieveAsDt()
        {
            return LabDb.Query("SELECT UserCode, UserName FROM USERS ORDER BY UserCode");
        }
    }

    public class DoctorBLL
    {
        public DataTable RetrieveAsDt()
        {
            return LabDb.Query("SELECT DO_CODE AS DoCode, DOC_NAME AS DocName, SPC_DESC AS DocSpeciality FROM DOCTOR ORDER BY DO_CODE");
        }
    }

    public class MenuBLL
    {
        /// <summary>The menu rights (CMENU_UNIQUEID) of the user in the module; all of them when menuUniqueId is empty.</summary>
        public DataTable GetUserMenuData(string hoCode, string userCode, string userName, string module, string menuType, string menuUniqueId)
        {
            // A null or empty menuUniqueId becomes '', which makes the last test true and returns
            // every right the user has in that module and menu type.
            return LabDb.Query("SELECT m.CMENU_UNIQUEID FROM USER_MENU m JOIN USERS u ON u.UserCode = m.UserCode WHERE m.HO_CODE = @p0 AND m.UserCode = @p1" +
                " AND u.UserName = @p2 AND m.MODULE = @p3 AND m.MENUTYPE = @p4 AND (@p5 = '' OR m.CMENU_UNIQUEID = @p5)",
                hoCode, userCode, userName, module, menuType, menuUniqueId ?? "");
        }
    }

    public class MultiHospitalBLL
    {
        public DataTable RetrieveAsDt(Criteria criteria)
        {
            // ToWhere numbers its placeholders from the dictionary's count, and LabDb binds by
            // array position. So the values must come out in the order they were added for @p0,
            // @p1, ... to line up.
            var parameters = new Dictionary<string, object>();
            string where = criteria.ToWhere(parameters);
            var values = new List<object>(parameters.Values);
            // An empty Criteria gives an empty clause, so no WHERE is added and every hospital is
            // returned.
            return LabDb.Query("SELECT MH_CODE AS MH_Code, MH_NAME, MultiStaticIP FROM HOSPITAL" + (where.Length > 0 ? " WHERE " + where : ""), values.ToArray());
        }
    }
}
