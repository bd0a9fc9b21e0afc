/*
 * Plain data holders for the lab result print. LabResultBLL.GetLabParameter fills
 * LABParameterSettingDTO from one LAB_PARAMETER row. GetExistingMicrobiologyResultType7 fills
 * MicrobiologyResultMaster from one MICRO_RESULT row and adds a MicroAgentDetails entry for each
 * MICRO_ORGANISM row of that result. Values are kept as text as read, except
 * PanicResultAfterDRview, which is a single character.
 */
using System.Collections.Generic;

namespace Cylaza.Sysatro.CAS.Core
{
    /// <summary>The lab parameters of a hospital's lab outlet that the print reads.</summary>
    public class LABParameterSettingDTO
    {
        public string EnableSrvceNosearch { get; set; }
        public string PrintPageBreak { get; set; }
        /// <summary>
        /// A single character, not text. GetLabParameter leaves it 'N' when no row exists or the
        /// column is empty or null. Otherwise it keeps only the first character, so a stored "Yes"
        /// becomes 'Y'.
        /// </summary>
        public char PanicResultAfterDRview { get; set; }
        public string ShowInterpretation { get; set; }
        public string CheckedUserForMacineResultPrint { get; set; }
    }

    /// <summary>Whether the interpretation of one test of a bill is printed (InterPrint Y/N).</summary>
    public class InterpretationList
    {
        /// <summary>
        /// All five values are set here and the setters are private, so an instance cannot change
        /// after it is built.
        /// </summary>
        public InterpretationList(string pdSubCode, string pdCode, string bmcSlno, string bmcCnt, string interPrint)
        {
            PdSubCode = pdSubCode;
            PdCode = pdCode;
            BmcSlno = bmcSlno;
            BmcCnt = bmcCnt;
            InterPrint = interPrint;
        }

        public string PdSubCode { get; private set; }
        public string PdCode { get; private set; }
        public string BmcSlno { get; private set; }
        public string BmcCnt { get; private set; }
        public string InterPrint { get; private set; }
    }

    /// <summary>A microbiology result entered in format 7, with the agents found per organism.</summary>
    public class MicrobiologyResultMaster
    {
        public MicrobiologyResultMaster()
        {
            // The list starts empty rather than null, so agents can be appended straight away. A
            // result with no organism rows keeps this empty list.
            MicroAgentList = new List<MicroAgentDetails>();
        }

        public string GramStainDesc { get; set; }
        public string ZiehlNeelsenDesc { get; set; }
        public string FlouresantStainDesc { get; set; }
        public string SpecialStainDesc { get; set; }
        public string GradingDesc { get; set; }
        public string MicroscopyDesc { get; set; }
        public string PusCellsDesc { get; set; }
        public string EpithelialCellsDesc { get; set; }
        public List<MicroAgentDetails> MicroAgentList { get; set; }
    }

    public class MicroAgentDetails
    {
        /// <summary>
        /// GetExistingMicrobiologyResultType7 fills this with the organism code from ORGCODE, not
        /// with its description.
        /// </summary>
        public string Organism { get; set; }
        public string BetaLactamaseDesc { get; set; }
        public string ESBLDesc { get; set; }
        public string ProbableContaminantDesc { get; set; }
        public string VREDesc { get; set; }
        public string CarbapenemaseDesc { get; set; }
        public string AMPCDesc { get; set; }
        public string MethicillinResistanceDesc { get; set; }
        public string MetallobetalactamaseDesc { get; set; }
        public string InducibleClindamycinResistanceDesc { get; set; }
    }
}
