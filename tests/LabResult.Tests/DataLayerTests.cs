/*
 * Tests LabResultBLL against a throwaway database. LabDatabase runs schema.sql plus seed rows into
 * lab.db in a fresh temp folder and points DataDirectory at it. Each test checks which
 * bill/sub-code rows a query returns and in what order. Several bills or codes are passed as one
 * string joined by quote-comma-quote, the form the BLL takes for lists.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Cylaza.Sysatro.CAS.Domain;
using Xunit;

namespace LabResult.Tests
{
    /// <summary>A database built from schema.sql with the rows of these tests, as the BLL's |DataDirectory|.</summary>
    public sealed class LabDatabase : IDisposable
    {
        /// <summary>
        /// The GUID keeps parallel or repeated runs from sharing a folder.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "labdb-" + Guid.NewGuid().ToString("N"));

        public LabDatabase()
        {
            Directory.CreateDirectory(Dir);
            // B1 is dated 31 March, B2 1 April, B3 2 April for patient P2, and B4 belongs to
            // hospital H2. B1's GLU is unverified (TSC_CHECKED 'N') and its WBC is hidden ('Y').
            Site.Execute(Path.Combine(Dir, "lab.db"), File.ReadAllText(Path.Combine(Site.RepoRoot, "src", "App_Data", "schema.sql")) + @"
INSERT INTO USERS (UserCode, UserName) VALUES ('U1', 'ADMIN'), ('U2', 'CLERK');
INSERT INTO USER_MENU VALUES ('H1', 'U1', 'LR', 'S', 'ALLOW_TO_VIEW_HIDDEN_RESU'), ('H1', 'U2', 'LR', 'S', 'RESULT_ENTRY');
INSERT INTO PATIENT VALUES ('P1', 'Ravi', '45 Y', 'M', '900', NULL), ('P2', 'Anu', '30 Y', 'F', NULL, NULL);
INSERT INTO BILL VALUES ('B1', 'OP1', 'H1', 'P1', '2026-03-31 10:00:00', NULL), ('B2', 'OP2', 'H1', 'P1', '2026-04-01 10:00:00', NULL),
  ('B3', 'OP3', 'H1', 'P2', '2026-04-02 10:00:00', NULL), ('B4', 'OP4', 'H2', 'P1', '2026-04-02 10:00:00', NULL);
INSERT INTO PROCEDURE (PD_CODE, PDC_DESC, PGCODE, REPTYPE, SORT_ORDER) VALUES ('CBC', 'CBC', 'G1', 'N', 1), ('HB', 'Hb', 'G1', 'N', 2),
  ('WBC', 'WBC', 'G1', 'N', 3), ('GLU', 'Glucose', 'G2', 'N', 4);
INSERT INTO TEST_RESULT (BMCSLNO, BMCCNT, PDCODE, PDSUBCODE, RESULT, TSC_CHECKED, TSC_RESULTHIDE) VALUES
  ('B1', '1', 'CBC', 'HB', '14', 'Y', 'N'), ('B1', '1', 'CBC', 'WBC', '7000', 'Y', 'Y'), ('B1', '2', 'GLU', 'GLU', '90', 'N', 'N'),
  ('B2', '1', 'GLU', 'GLU', '95', 'Y', 'N'), ('B3', '1', 'GLU', 'GLU', '99', 'Y', 'N'), ('B4', '1', 'GLU', 'GLU', '80', 'Y', 'N');");
            // The path ends with a separator so a file name appended to it falls inside Dir.
            AppDomain.CurrentDomain.SetData("DataDirectory", Dir + Path.DirectorySeparatorChar);
        }

        public void Dispose()
        {
            // The recursive delete also removes anything the BLL wrote next to lab.db.
            Directory.Delete(Dir, true);
        }
    }

    public class DataLayerTests : IClassFixture<LabDatabase>
    {
        private readonly LabResultBLL _bll = new LabResultBLL();

        public DataLayerTests(LabDatabase db)
        {
            // xUnit builds a new instance for every test, and DataDirectory is process-wide, so it
            // is set again here in case another fixture pointed it elsewhere.
            AppDomain.CurrentDomain.SetData("DataDirectory", db.Dir + Path.DirectorySeparatorChar);
        }

        private static string[] Tests(DataTable dt)
        {
            // Rows keep their query order, so the assertions also check ordering.
            return dt.AsEnumerable().Select(r => r.Field<string>("BmcSlno") + "/" + r.Field<string>("PDSUBCODE")).ToArray();
        }

        [Fact]
        public void OnlyVerifiedResultsOfTheHospitalAreReadWithTheirHiddenFlag()
        {
            // B4 drops out because it is from hospital H2, and B1's GLU drops out because it is
            // unverified. WBC is still returned, carrying its hidden flag 'Y'.
            DataTable dt = _bll.GetVerifiedTestUsingSlno("B1','B4", "CBC','GLU", "H1", "", "");
            Assert.Equal(new[] { "B1/HB", "B1/WBC" }, Tests(dt));
            Assert.Equal(new[] { "N", "Y" }, dt.AsEnumerable().Select(r => r.Field<string>("TSC_RESULTHIDE")).ToArray());
            Assert.True(dt.Columns.IndexOf("SMC_SLNO") > 0);
        }

        [Fact]
        public void BillTestSubCodeAndPatientFiltersNarrowTheRead()
        {
            // Patient P1 excludes B3, which belongs to P2.
            Assert.Equal(new[] { "B1/HB", "B1/WBC", "B2/GLU" }, Tests(_bll.GetVerifiedTestUsingSlno("B1','B2','B3", "CBC','GLU", "H1", "P1", "")));
            Assert.Equal(new[] { "B2/GLU", "B3/GLU" }, Tests(_bll.GetVerifiedTestUsingSlno("B1','B2','B3", "GLU", "H1", "", "")));
            // Sub-code WBC narrows the CBC panel to its WBC row.
            Assert.Equal(new[] { "B1/WBC" }, Tests(_bll.GetVerifiedTestUsingSlno("B1", "CBC", "H1", "", "WBC")));
            // With empty bill and code lists, the dates alone select B2 and B3. B4 is excluded by
            // hospital.
            Assert.Equal(new[] { "B2/GLU", "B3/GLU" }, Tests(_bll.GetVerifiedTestUsingSlno("", "", "H1", "", "GLU", new DateTime(2026, 4, 1), new DateTime(2026, 4, 2))));
            // B1 is dated 31 March 10:00 and is included, so the upper bound covers the whole last
            // day.
            Assert.Equal(new[] { "B1/HB", "B1/WBC" }, Tests(_bll.GetVerifiedTestUsingSlno("", "", "H1", "P1", "", new DateTime(2026, 3, 1), new DateTime(2026, 3, 31))));
        }

        [Fact]
        public void MobileNumberAndDatesFindThePatientsResults()
        {
            // Only P1 has number 900, so B3 (P2) is excluded and B2 on 1 April is in range.
            Assert.Equal(new[] { "B2/GLU" }, Tests(_bll.GetVerifiedTestUsingSlnoWithoutMRD("B2','B3", "GLU", "H1", "", "", new DateTime(2026, 4, 1), new DateTime(2026, 4, 30), "900")));
            // A range starting 2 April excludes B2, dated 1 April.
            Assert.Empty(Tests(_bll.GetVerifiedTestUsingSlnoWithoutMRD("B2", "GLU", "H1", "", "", new DateTime(2026, 4, 2), new DateTime(2026, 4, 30), "900")));
            // B3's patient has no number, so nothing matches 900 even with MinValue bounds.
            Assert.Empty(Tests(_bll.GetVerifiedTestUsingSlnoWithoutMRD("B3", "GLU", "H1", "", "", DateTime.MinValue, DateTime.MinValue, "900")));
        }

        [Fact]
        public void RightsCountIsOneOnlyForTheUserWithTheRight()
        {
            Assert.Equal(1, _bll.GetUserRightsCount("H1", "U1", "ADMIN", "LR", "S", "ALLOW_TO_VIEW_HIDDEN_RESU"));
            // U2 holds a different right, so the count is 0.
            Assert.Equal(0, _bll.GetUserRightsCount("H1", "U2", "CLERK", "LR", "S", "ALLOW_TO_VIEW_HIDDEN_RESU"));
            // No USER_MENU row exists for hospital H2.
            Assert.Equal(0, _bll.GetUserRightsCount("H2", "U1", "ADMIN", "LR", "S", "ALLOW_TO_VIEW_HIDDEN_RESU"));
        }

        [Fact]
        public void UpdatePrintStatusMarksTheGivenRowsPrinted()
        {
            var rows = new DataTable();
            // Rows are identified by these four key columns.
            foreach (string c in new[] { "BmcSlno", "BmcCnt", "PdCode", "PdSubCode" }) rows.Columns.Add(c);
            rows.Rows.Add("B3", "1", "GLU", "GLU");
            Assert.True(_bll.UpdatePrintStatus(rows, "Y"));
            DataTable dt = _bll.GetVerifiedTestUsingSlno("B2','B3", "GLU", "H1", "", "");
            Assert.Equal(new[] { "N", "Y" }, dt.AsEnumerable().Select(r => r.Field<string>("TSC_PRINTED")).ToArray());
            // The flag is reset because the database is shared by all tests of the class.
            _bll.UpdatePrintStatus(rows, "N");
        }
    }
}
