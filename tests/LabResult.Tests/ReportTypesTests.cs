/*
 * Builds one bill with a procedure of every remaining report type, opens them together in one
 * preview, and checks each section. Every section must hold its own content, and none may keep an
 * unfilled placeholder. The rows are built in a loop from the types table, so that table, texts
 * and own must stay aligned by index.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace LabResult.Tests
{
    public class ReportTypesTests
    {
        [Fact]
        public void ABillWithEveryOtherReportTypeShowsEachTypesOwnContentInItsSection()
        {
            // Each entry holds the procedure code, its REPTYPE letter and its description. An
            // entry's index i sets SORT_ORDER i and BMCCNT i+1.
            string[][] types =
            {
                new[] { "ABO", "A", "Blood Grouping" }, new[] { "WID", "C", "Widal Test" }, new[] { "DC", "D", "Differential Count" },
                new[] { "NOTE", "F", "Clinical Notes" }, new[] { "GTT", "G", "Glucose Tolerance" }, new[] { "BX", "H", "Biopsy" },
                new[] { "PUS", "L", "Pus Culture" }, new[] { "PS", "P", "Peripheral Smear" }, new[] { "ST", "S", "Stool Routine" },
                new[] { "UR", "U", "Urine Microscopy" }, new[] { "TRH", "Y", "Type and Rh" }, new[] { "SEM", "E", "Semen Analysis" },
                new[] { "PAP", "T", "Pap Smear" },
            };
            // RESULT_PARAMETER rows are keyed by BMCCNT, so they must match each type's position
            // (ABO 1, WID 2, DC 3, GTT 5, PS 8, ST 9, UR 10, TRH 11, SEM 12). PUS at 7 gets its
            // content from the MICRO_RESULT rows instead.
            string rows = @"
INSERT INTO HOSPITAL VALUES ('H1', 'Test Hospital', '', 'LB1', '0');
INSERT INTO LAB_PARAMETER VALUES ('H1', 'LB1', 'N', 'N', 'N', 'N', 'N');
INSERT INTO USERS (UserCode, UserName) VALUES ('U1', 'ADMIN');
INSERT INTO PATIENT VALUES ('P1', 'Ravi Kumar', '45 Y', 'M', NULL, NULL);
INSERT INTO BILL VALUES ('B1', 'OP1', 'H1', 'P1', '2026-04-01 10:00:00', NULL);
INSERT INTO PROCEDURE_GROUP VALUES ('G1', 'LAB', 1);
INSERT INTO RESULT_PARAMETER VALUES ('B1', '1', 'ABO', 'ABO Group', 'AB', NULL, NULL, 1), ('B1', '1', 'ABO', 'Rh Factor', 'Negative', NULL, NULL, 2),
  ('B1', '2', 'WID', 'S. Typhi O', '1:320', 'titre', '< 1:80', 1), ('B1', '3', 'DC', 'Neutrophils', '71', '%', '40 - 75', 1),
  ('B1', '5', 'GTT', '2 Hours', '151', 'mg/dL', '< 140', 1), ('B1', '8', 'PS', 'RBC', 'Microcytic hypochromic', NULL, NULL, 1),
  ('B1', '9', 'ST', 'Ova / Cysts', 'Cysts of E. histolytica', NULL, NULL, 1), ('B1', '10', 'UR', 'Pus Cells', '10-12', '/hpf', '0 - 5', 1),
  ('B1', '11', 'TRH', 'Rh Type', 'D positive', NULL, NULL, 1), ('B1', '12', 'SEM', 'Sperm Count', '12', 'million/mL', '>= 15', 1);
INSERT INTO MICRO_RESULT (MRC_SLNO, BMCSLNO, BMCCNT, PD_CODE, MRC_CULTUREREPORT) VALUES ('M1', 'B1', '7', 'PUS', 'Growth after 24 hours');
INSERT INTO MICRO_ORGANISM (MRC_SLNO, ORGCODE, ORC_DESC, GROWTH) VALUES ('M1', 'SAUR', 'Staphylococcus aureus', 'Heavy growth');
INSERT INTO MICRO_ANTIBIOTIC (MRC_SLNO, OR_CODE, ANC_DESC, SENSITIVITY, MIC, ZONE, HIDDEN) VALUES ('M1', 'SAUR', 'Vancomycin', 'S', '1', '17', 'N');";
            // Only NOTE (F), BX (H) and PAP (T) carry their content as RESULT text. The other
            // entries get empty strings.
            var texts = new[] { "", "", "", "Fasting for 12 hours.", "", "Chronic inflammation, no malignancy.", "", "", "", "", "", "", "Negative for malignancy." };
            for (int i = 0; i < types.Length; i++)
            {
                rows += "\nINSERT INTO PROCEDURE (PD_CODE, PDC_DESC, PGCODE, REPTYPE, SORT_ORDER) VALUES ('" + types[i][0] + "', '" + types[i][2] + "', 'G1', '" + types[i][1] + "', " + i + ");";
                rows += "\nINSERT INTO TEST_RESULT (BMCSLNO, BMCCNT, PDCODE, PDSUBCODE, RESULT) VALUES ('B1', '" + (i + 1) + "', '" + types[i][0] + "', '" + types[i][0] + "', '" + texts[i] + "');";
            }
            // This array holds the fragment each section must contain, in the same order as types.
            var own = new[] { "<b>AB</b>", "<b>1:320</b>", "<td>Neutrophils</td><td><b>71</b></td>", "Fasting for 12 hours.", "<td>2 Hours</td><td><b>151</b></td>",
                "Chronic inflammation, no malignancy.", "<td>Vancomycin</td><td>S</td><td>1</td><td>17</td>", "Microcytic hypochromic", "Cysts of E. histolytica",
                "<b>10-12</b></td><td>/hpf</td>", "<b>D positive</b>", "<b>12</b></td><td>million/mL</td>", "Negative for malignancy." };
            using (var site = new Site(rows))
            {
                string html = site.Open("Page=ResultPreview&bmcslno=B1&NABL=1&Pdcode=" + string.Join(",", types.Select(t => t[0])));
                // The piece before the first reporthead is skipped. One section is expected per
                // type.
                string[] sections = Regex.Split(html, "<div class=\"reporthead\">").Skip(1).ToArray();
                Assert.Equal(types.Length, sections.Length);
                for (int i = 0; i < types.Length; i++)
                {
                    // Single also fails if a description heads more than one section.
                    string section = sections.Single(s => s.Contains("<b>" + types[i][2]));
                    Assert.Contains(own[i], section);
                    // Both the CDATA opener and closer are removed because they contain '['.
                    Assert.DoesNotContain("[", Regex.Replace(section, @"//<!\[CDATA\[|//\]\]>", ""));
                }
                // Exactly one section is expected to print without the NABL logo.
                Assert.Equal(types.Length - 1, Regex.Matches(html, "Lab-NABL.jpg").Count);
            }
        }
    }
}
