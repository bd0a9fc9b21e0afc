/*
 * Fills one microbiology report template in place. Bracketed tokens in _FileData are replaced with
 * values from the master row of a test, lists of isolated organisms, an antibiotic sensitivity
 * table, and technician and verifying doctor names with embedded signature images. The print
 * format code comes from configuration, or else from the business layer for the session's HoCode.
 * It decides which extra fields are filled and which of ten table layouts is drawn. Data moves in
 * one pass: master row, then organisms (whose count sizes some tables), then antibiotics, then
 * signatures. Each token vanishes once replaced, so a later replace of the same token finds
 * nothing.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Linq;
using System.Data;

public partial class LabResult_ResultPrintPreview : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

    /// <summary>
    /// Works only by string replacement on _FileData, which is passed by ref so the caller gets the
    /// filled template back. The bill and test arguments select the master rows, and every later
    /// lookup is keyed by the MRC_SLNO of the first of those rows. Any exception inside the try is
    /// logged with the request URL and rethrown, so a failure reaches the caller instead of a
    /// half-filled template being returned quietly.
    /// </summary>
    private void DrawMicrobiologyTest(string bmcslno, string bmccnt, string mastpdcode, string pdcode, ref string _FileData)
    {
        // Set only on the organism list path further down, from rows that carry an ORC_DESC.
        // Format 4 uses it to size its organism columns. It stays 0 after a no-growth report,
        // because that path skips the counting step.
        int organismCount = 0;
        DataTable dt = new DataTable();
        DataTable dttest;
        string strMicroType;
        // The format is a string code from "0" to "9". A value in configuration always wins. Only
        // a missing key, which reads as null, falls back to the business layer's value for the
        // session's HoCode. An empty configured value counts as present, matches no layout case
        // below and is not "7", so none of the format 7 fields are filled.
        strMicroType = System.Configuration.ConfigurationManager.AppSettings["MicroBiologyPrintFormat"];
        if (Microsoft.VisualBasic.Information.IsNothing(strMicroType))
        {
            strMicroType = new Cylaza.Sysatro.CAS.Domain.LabResultBLL().GetMicTypeFormat(Convert.ToString(Session["HoCode"]));
        }
        string strAntiTypeFormat;
        // Read only by format 5. A value whose Val is 0 shows the Zone of Inhibition and Min. Zone
        // columns; this includes the "0" set just below when the key is missing, and any
        // non-numeric text. Any other number hides both columns and narrows the organism heading.
        strAntiTypeFormat = System.Configuration.ConfigurationManager.AppSettings["HideZoneFromMicrobiology"];
        if (Microsoft.VisualBasic.Information.IsNothing(strAntiTypeFormat))
        {
            strAntiTypeFormat = Convert.ToString(0);
        }
        // One call brings the master rows of the test: header text, smear, remarks, culture
        // report, the format 7 extras, the verification and print state, and the checking doctor's
        // details. Everything below reads Rows[0] only. Further rows matter only for the distinct
        // technician and checking-doctor tables built from all of them.
        dttest = new Cylaza.Sysatro.CAS.Domain.LabResultBLL().GetMasterDataForMicrobiologyPrint(bmcslno, bmccnt, pdcode, strMicroType);
        int hideOrgGrowth;
        hideOrgGrowth = 0;
        // A missing key converts to 0 under VB conversion rules, which keeps the default classed
        // organism lists. A value of 1 switches to the compact lists and allows the single
        // no-growth report.
        hideOrgGrowth = Conversions.ToInteger(System.Configuration.ConfigurationManager.AppSettings["HideGrowthDetailsInMicrobiologyPrint"]);
        try
        {
            bool _HideGrowthRemarks;
            _HideGrowthRemarks = false;
            // Templates opt in with this exact HTML comment; spacing and case must match. It
            // matters only in format 7: there the growth caption reads Growth/Colony/ml and the
            // organism's remarks cell is left empty instead of showing the growth remarks.
            if (_FileData.Contains("<!--[HideGrowthRemarks=Y]-->"))
            {
                _HideGrowthRemarks = true;
            }
            // A null table skips all filling, so every token is left for the caller as it was. An
            // empty but non-null table takes the early return further down instead, which strips
            // most tokens.
            if (!Microsoft.VisualBasic.Information.IsNothing(dttest))
            {
                // Distinct checking-doctor codes are taken from all master rows now. A null code
                // forms one row of its own. They are used after the antibiotic table to fill the
                // verifying doctor tokens, where null codes are skipped.
                DataTable dt_checkdocs = new DataView(dttest).ToTable(true, "MRC_CHECKDOCODE");
                if (dttest.Rows.Count > 0)
                {
                    // Distinct (TESTGROUPNAME, LT_CODE) pairs drive the technician loop near the
                    // end. Two master rows with the same pair yield one technician entry, so a
                    // technician is not listed twice for one group.
                    dt = new DataView(dttest).ToTable(true, "TESTGROUPNAME", "LT_CODE");
                    // TESTNAME and MRC_LABNO get full HTML encoding. The descriptive fields on the
                    // neighbouring lines use a lighter chain instead: only < and > are escaped,
                    // and the ^^ and /^ markers become superscript tags.
                    _FileData = _FileData.Replace("[TestName]", System.Web.HttpUtility.HtmlEncode(dttest.Rows[0]["TESTNAME"].ToString()));
                    // The escaping must come before the superscript step, or the tags just
                    // inserted would be escaped as well. For example, "10^^5/^ CFU" prints as
                    // 10<sup>5</sup> CFU, while a stored "<5" prints as &lt;5. Most later
                    // free-text fields reuse this same chain.
                    _FileData = _FileData.Replace("[InvestigationName]", dttest.Rows[0]["MIC_DESC"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>"));
                    _FileData = _FileData.Replace("[SpecimenName]", dttest.Rows[0]["SMC_DESC"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>"));
                    _FileData = _FileData.Replace("[LabNo]", System.Web.HttpUtility.HtmlEncode(dttest.Rows[0]["MRC_LABNO"].ToString()));
                    int chgRemarkstoNote;
                    chgRemarkstoNote = 0;
                    // The key is spelled as configuration holds it, and a missing key gives 0.
                    // With 1, the smear caption reads Site of collection and the remarks caption
                    // reads Note. Any other value gives Smear/Deposit and Remarks. The values
                    // themselves are not affected.
                    chgRemarkstoNote = Conversions.ToInteger(System.Configuration.ConfigurationManager.AppSettings["ReamrksCaptnChange"]);
                    // Each optional field fills three tokens: the value, its caption and the colon
                    // cell. A DB null clears all three, so the template row prints as empty cells
                    // instead of a caption with nothing after it. FormatLesserGreaterSymbols
                    // receives text that has already been through the escape and superscript
                    // chain.
                    if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["MRC_SMEAR"]))
                    {
                        _FileData = _FileData.Replace("[GramStain]", FormatLesserGreaterSymbols(dttest.Rows[0]["MRC_SMEAR"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>")));
                        if (chgRemarkstoNote == 1)
                            _FileData = _FileData.Replace("[tdsmear]", "Site of collection");
                        else
                            _FileData = _FileData.Replace("[tdsmear]", "Smear/Deposit");
                        _FileData = _FileData.Replace("[tdcolsmear]", ":");
                    }
                    else
                    {
                        _FileData = _FileData.Replace("[GramStain]", "");
                        _FileData = _FileData.Replace("[tdsmear]", "");
                        _FileData = _FileData.Replace("[tdcolsmear]", "");
                    }
                    // Fluid type follows the same three-token rule. Its caption is always Specimen
                    // Type, whatever the remarks setting is, and its value also passes through
                    // FormatLesserGreaterSymbols after escaping.
                    if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["MRC_FLUIDTYPE"]))
                    {
                        _FileData = _FileData.Replace("[datafluidtype]", FormatLesserGreaterSymbols(dttest.Rows[0]["MRC_FLUIDTYPE"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>")));
                        _FileData = _FileData.Replace("[tdfluidtype]", "Specimen Type");
                        _FileData = _FileData.Replace("[tdcolfluidtype]", ":");
                    }
                    else
                    {
                        _FileData = _FileData.Replace("[datafluidtype]", "");
                        _FileData = _FileData.Replace("[tdfluidtype]", "");
                        _FileData = _FileData.Replace("[tdcolfluidtype]", "");
                    }
                    if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["MRC_REMARKS"]))
                    {
                        string _Remarks;
                        // Remarks escape & first, so the & of each &lt; and &gt; made next is not
                        // escaped a second time. A raw "a<b & c" becomes "a&lt;b &amp; c". This
                        // field is the only one in the header block that escapes ampersands.
                        _Remarks = dttest.Rows[0]["MRC_REMARKS"].ToString().Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>");
                        // Text already stored as &lt; or &gt; became &amp;lt; or &amp;gt; in the
                        // step above. This turns it back, so a stored "&lt;5" prints as <5 in the
                        // browser rather than showing the entity name.
                        _Remarks = _Remarks.Replace("&amp;lt;", "&lt;").Replace("&amp;gt;", "&gt;");
                        _Remarks = _Remarks.Replace("<br&nbsp;/>", "<br />");
                        // CRLF is replaced before lone CR and LF, so a Windows line end gives one
                        // break, not two. For example, "a\r\nb\nc" becomes "a<br />b<br />c".
                        _Remarks = _Remarks.Replace("\r\n", "<br />").Replace("\r", "<br />").Replace("\n", "<br />");
                        _FileData = _FileData.Replace("[Remarks]", _Remarks);
                        if (chgRemarkstoNote == 1)
                            _FileData = _FileData.Replace("[tdrmrks]", "Note");
                        else
                            _FileData = _FileData.Replace("[tdrmrks]", "Remarks");
                        _FileData = _FileData.Replace("[tdcolrmrks]", ":");
                    }
                    else
                    {
                        _FileData = _FileData.Replace("[Remarks]", "");
                        _FileData = _FileData.Replace("[tdrmrks]", "");
                        _FileData = _FileData.Replace("[tdcolrmrks]", "");
                    }
                    // The culture report uses the escape and superscript chain but, unlike smear
                    // and fluid type, does not pass through FormatLesserGreaterSymbols. Its
                    // caption is fixed as Culture Report.
                    if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["MRC_CULTUREREPORT"]))
                    {
                        _FileData = _FileData.Replace("[CultureReport]", dttest.Rows[0]["MRC_CULTUREREPORT"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>"));
                        _FileData = _FileData.Replace("[tdCulturereport]", "Culture Report");
                        _FileData = _FileData.Replace("[tdcolCultureReport]", ":");
                    }
                    else
                    {
                        _FileData = _FileData.Replace("[CultureReport]", "");
                        _FileData = _FileData.Replace("[tdCulturereport]", "");
                        _FileData = _FileData.Replace("[tdcolCultureReport]", "");
                    }
                    // Only format 7 fills the extended fields below. Every other format clears the
                    // same tokens in the else branch, so no raw bracketed names from those rows
                    // reach the page whichever format is set.
                    if (strMicroType == "7")
                    {
                        // Comments are not null-checked: a DB null prints as empty, because its
                        // string form is empty. Line ends become <br /> with CRLF handled first,
                        // as in the remarks, after the escape and superscript steps.
                        _FileData = _FileData.Replace("[Comments]", dttest.Rows[0]["MRC_COMMENTS"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>").Replace("\r\n", "<br />").Replace("\r", "<br />").Replace("\n", "<br />"));
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["MRD_RECEIPT"]))
                        {
                            // The receipt date is converted to DateTime and handed to
                            // _genFun.GetDateString with a day-first pattern using a 12-hour clock
                            // and an AM/PM marker. A stored value that is not a date fails the
                            // conversion and lands in the catch below.
                            _FileData = _FileData.Replace("[ReceiptDate]", _genFun.GetDateString(Convert.ToDateTime(dttest.Rows[0]["MRD_RECEIPT"]), "dd/MM/yyyy hh:mm:ss tt"));
                            _FileData = _FileData.Replace("[RecpDate]", "Receipt Date");
                            _FileData = _FileData.Replace("[RecpDtcol]", ":");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[ReceiptDate]", "");
                            _FileData = _FileData.Replace("[RecpDate]", "");
                            _FileData = _FileData.Replace("[RecpDtcol]", "");
                        }
                        // Only P and F have wording. Any other stored status leaves the value
                        // empty, but the Status caption and colon still appear, because they are
                        // set whenever the column is not null.
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["MRC_RESULTSTATUS"]))
                        {
                            if (dttest.Rows[0]["MRC_RESULTSTATUS"].ToString() == "P")
                                _FileData = _FileData.Replace("[ResultStatus]", "Preliminary");
                            else if (dttest.Rows[0]["MRC_RESULTSTATUS"].ToString() == "F")
                                _FileData = _FileData.Replace("[ResultStatus]", "Final");
                            else
                                _FileData = _FileData.Replace("[ResultStatus]", "");
                            _FileData = _FileData.Replace("[ResultHead]", "Status");
                            _FileData = _FileData.Replace("[Resultcol]", ":");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[ResultStatus]", "");
                            _FileData = _FileData.Replace("[ResultHead]", "");
                            _FileData = _FileData.Replace("[Resultcol]", "");
                        }
                        // The isolation value prints under the caption Result, with the escape and
                        // superscript chain. It is not the same as the [ResultStatus] token above,
                        // whose caption reads Status.
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["Isolation"]))
                        {
                            _FileData = _FileData.Replace("[Isolation]", dttest.Rows[0]["Isolation"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>"));
                            _FileData = _FileData.Replace("[IsolationHead]", "Result");
                            _FileData = _FileData.Replace("[IsolationCol]", ":");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[Isolation]", "");
                            _FileData = _FileData.Replace("[IsolationHead]", "");
                            _FileData = _FileData.Replace("[IsolationCol]", "");
                        }
                        // Specimen type here comes from the STYPE column and is separate from the
                        // fluid type filled earlier, although both captions read Specimen Type.
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["STYPE"]))
                        {
                            _FileData = _FileData.Replace("[dataSpecimenType]", dttest.Rows[0]["STYPE"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>"));
                            _FileData = _FileData.Replace("[tdcolSpecimenType]", ":");
                            _FileData = _FileData.Replace("[SpecimenType]", "Specimen Type");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataSpecimenType]", "");
                            _FileData = _FileData.Replace("[tdcolSpecimenType]", "");
                            _FileData = _FileData.Replace("[SpecimenType]", "");
                        }
                        // The volume row needs a value that is not null and does not equal the
                        // string "0" under VB object comparison with binary text compare, so a
                        // stored zero hides the row. Val reads the leading number and the unit is
                        // appended: "2.5" gives "2.5 ml" and "5ml" gives "5 ml". The decimal part
                        // is written in the current culture's format.
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["MRN_SAMPLEVOL"]) && Microsoft.VisualBasic.CompilerServices.Operators.ConditionalCompareObjectNotEqual(dttest.Rows[0]["MRN_SAMPLEVOL"], "0", false))
                        {
                            _FileData = _FileData.Replace("[dataSampleVolume]", Conversion.Val(dttest.Rows[0]["MRN_SAMPLEVOL"]) + " ml");
                            _FileData = _FileData.Replace("[tdcolSampleVolume]", ":");
                            _FileData = _FileData.Replace("[SampleVolume]", "Sample Volume");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataSampleVolume]", "");
                            _FileData = _FileData.Replace("[tdcolSampleVolume]", "");
                            _FileData = _FileData.Replace("[SampleVolume]", "");
                        }
                        // The source column is spelled ANOTOMICALSITE; the tokens and the caption
                        // use their own spelling. The value gets the escape and superscript chain.
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["ANOTOMICALSITE"]))
                        {
                            _FileData = _FileData.Replace("[dataAnatomicalSite]", dttest.Rows[0]["ANOTOMICALSITE"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>"));
                            _FileData = _FileData.Replace("[tdcolAnatomicalSite]", ":");
                            _FileData = _FileData.Replace("[AnatomicalSite]", "Anatomical Site");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataAnatomicalSite]", "");
                            _FileData = _FileData.Replace("[tdcolAnatomicalSite]", "");
                            _FileData = _FileData.Replace("[AnatomicalSite]", "");
                        }

                        // The culture name prints under the caption Culture, separate from the
                        // Culture Report field filled earlier from MRC_CULTUREREPORT.
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["CultureName"]))
                        {
                            _FileData = _FileData.Replace("[culturename]", dttest.Rows[0]["CultureName"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>"));
                            _FileData = _FileData.Replace("[tdcolculturename]", ":");
                            _FileData = _FileData.Replace("[culturehead]", "Culture");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[culturename]", "");
                            _FileData = _FileData.Replace("[tdcolculturename]", "");
                            _FileData = _FileData.Replace("[culturehead]", "");
                        }

                        // STATUSSTR feeds the [dataStatus] group, whose caption also reads Status.
                        // It is independent of the P/F result status above, so a template can show
                        // both.
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["STATUSSTR"]))
                        {
                            _FileData = _FileData.Replace("[dataStatus]", dttest.Rows[0]["STATUSSTR"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>"));
                            _FileData = _FileData.Replace("[tdcolStatus]", ":");
                            _FileData = _FileData.Replace("[Status]", "Status");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataStatus]", "");
                            _FileData = _FileData.Replace("[tdcolStatus]", "");
                            _FileData = _FileData.Replace("[Status]", "");
                        }
                        // The positivity time is written through Convert.ToString, with no
                        // escaping or superscript step. A DateTime value therefore prints in the
                        // current culture's default date and time form, not in the receipt date's
                        // pattern.
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["MRD_RESULTTIME"]))
                        {
                            _FileData = _FileData.Replace("[dataDtPositivity]", Convert.ToString(dttest.Rows[0]["MRD_RESULTTIME"]));
                            _FileData = _FileData.Replace("[tdcolDtPositivity]", ":");
                            _FileData = _FileData.Replace("[DtPositivity]", "Date and time of positivity");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataDtPositivity]", "");
                            _FileData = _FileData.Replace("[tdcolDtPositivity]", "");
                            _FileData = _FileData.Replace("[DtPositivity]", "");
                        }
                        // From Microscopy down to Special Stain, values escape < and > but skip
                        // the superscript step, so ^^ and /^ markers in these fields print as
                        // typed.
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["MICROSCOPY"]))
                        {
                            _FileData = _FileData.Replace("[dataMicroscopy]", Convert.ToString(dttest.Rows[0]["MICROSCOPY"].ToString().Replace("<", "&lt;").Replace(">", "&gt;")));
                            _FileData = _FileData.Replace("[tdcolMicroscopy]", ":");
                            _FileData = _FileData.Replace("[Microscopy]", "Microscopy");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataMicroscopy]", "");
                            _FileData = _FileData.Replace("[tdcolMicroscopy]", "");
                            _FileData = _FileData.Replace("[Microscopy]", "");
                        }
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["PusCells"]))
                        {
                            _FileData = _FileData.Replace("[dataPusCells]", Convert.ToString(dttest.Rows[0]["PusCells"].ToString().Replace("<", "&lt;").Replace(">", "&gt;")));
                            _FileData = _FileData.Replace("[tdcolPusCells]", ":");
                            _FileData = _FileData.Replace("[PusCells]", "Pus Cells");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataPusCells]", "");
                            _FileData = _FileData.Replace("[tdcolPusCells]", "");
                            _FileData = _FileData.Replace("[PusCells]", "");
                        }
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["EpithelialCells"]))
                        {
                            _FileData = _FileData.Replace("[dataEpithelialCells]", Convert.ToString(dttest.Rows[0]["EpithelialCells"].ToString().Replace("<", "&lt;").Replace(">", "&gt;")));
                            _FileData = _FileData.Replace("[tdcolEpithelialCells]", ":");
                            _FileData = _FileData.Replace("[EpithelialCells]", "Epithelial Cells");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataEpithelialCells]", "");
                            _FileData = _FileData.Replace("[tdcolEpithelialCells]", "");
                            _FileData = _FileData.Replace("[EpithelialCells]", "");
                        }
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["GramStain"]))
                        {
                            _FileData = _FileData.Replace("[dataGramStain]", dttest.Rows[0]["GramStain"].ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                            _FileData = _FileData.Replace("[tdcolGramStain]", ":");
                            _FileData = _FileData.Replace("[GramStain]", "Gram Stain");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataGramStain]", "");
                            _FileData = _FileData.Replace("[tdcolGramStain]", "");
                            _FileData = _FileData.Replace("[GramStain]", "");
                        }
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["ZiehlNeelsen"]))
                        {
                            _FileData = _FileData.Replace("[dataZiehlNeelsen]", dttest.Rows[0]["ZiehlNeelsen"].ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                            _FileData = _FileData.Replace("[tdcolZiehlNeelsen]", ":");
                            _FileData = _FileData.Replace("[ZiehlNeelsen]", "Ziehl Neelsen");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataZiehlNeelsen]", "");
                            _FileData = _FileData.Replace("[tdcolZiehlNeelsen]", "");
                            _FileData = _FileData.Replace("[ZiehlNeelsen]", "");
                        }
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["Grading"]))
                        {
                            _FileData = _FileData.Replace("[dataGrading]", dttest.Rows[0]["Grading"].ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                            _FileData = _FileData.Replace("[tdcolGrading]", ":");
                            _FileData = _FileData.Replace("[Grading]", "Grading");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataGrading]", "");
                            _FileData = _FileData.Replace("[tdcolGrading]", "");
                            _FileData = _FileData.Replace("[Grading]", "");
                        }
                        // The resistance markers from here to Special Stain are read from the
                        // master row for the format 7 header tokens. Format 7 also draws
                        // per-organism markers later, from the result master object's
                        // MicroAgentList, inside the antibiotic section.
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["ESBL"]))
                        {
                            _FileData = _FileData.Replace("[dataESBL]", dttest.Rows[0]["ESBL"].ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                            _FileData = _FileData.Replace("[tdcolESBL]", ":");
                            _FileData = _FileData.Replace("[ESBL]", "ESBL");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataESBL]", "");
                            _FileData = _FileData.Replace("[tdcolESBL]", "");
                            _FileData = _FileData.Replace("[ESBL]", "");
                        }
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["BetaLactamase"]))
                        {
                            _FileData = _FileData.Replace("[dataBetaLactamase]", dttest.Rows[0]["BetaLactamase"].ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                            _FileData = _FileData.Replace("[tdcolBetaLactamase]", ":");
                            _FileData = _FileData.Replace("[BetaLactamase]", "Beta-lactamase");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataBetaLactamase]", "");
                            _FileData = _FileData.Replace("[tdcolBetaLactamase]", "");
                            _FileData = _FileData.Replace("[BetaLactamase]", "");
                        }
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["ProbableContaminant"]))
                        {
                            _FileData = _FileData.Replace("[dataProbableContaminant]", dttest.Rows[0]["ProbableContaminant"].ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                            _FileData = _FileData.Replace("[tdcolProbableContaminant]", ":");
                            _FileData = _FileData.Replace("[ProbableContaminant]", "Probable Contaminant");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataProbableContaminant]", "");
                            _FileData = _FileData.Replace("[tdcolProbableContaminant]", "");
                            _FileData = _FileData.Replace("[ProbableContaminant]", "");
                        }
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["VRE"]))
                        {
                            _FileData = _FileData.Replace("[dataVRE]", dttest.Rows[0]["VRE"].ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                            _FileData = _FileData.Replace("[tdcolVRE]", ":");
                            _FileData = _FileData.Replace("[VRE]", "VRE");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataVRE]", "");
                            _FileData = _FileData.Replace("[tdcolVRE]", "");
                            _FileData = _FileData.Replace("[VRE]", "");
                        }
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["Carbapenemase"]))
                        {
                            _FileData = _FileData.Replace("[dataCarbapenemase]", dttest.Rows[0]["Carbapenemase"].ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                            _FileData = _FileData.Replace("[tdcolCarbapenemase]", ":");
                            _FileData = _FileData.Replace("[Carbapenemase]", "Carbapenemase");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataCarbapenemase]", "");
                            _FileData = _FileData.Replace("[tdcolCarbapenemase]", "");
                            _FileData = _FileData.Replace("[Carbapenemase]", "");
                        }
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["AMPC"]))
                        {
                            _FileData = _FileData.Replace("[dataAMPC]", dttest.Rows[0]["AMPC"].ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                            _FileData = _FileData.Replace("[tdcolAMPC]", ":");
                            _FileData = _FileData.Replace("[AMPC]", "AMP C");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataAMPC]", "");
                            _FileData = _FileData.Replace("[tdcolAMPC]", "");
                            _FileData = _FileData.Replace("[AMPC]", "");
                        }
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["MethicillinResistance"]))
                        {
                            _FileData = _FileData.Replace("[dataMethicillinResistance]", dttest.Rows[0]["MethicillinResistance"].ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                            _FileData = _FileData.Replace("[tdcolMethicillinResistance]", ":");
                            _FileData = _FileData.Replace("[MethicillinResistance]", "Methicillin Resistance");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataMethicillinResistance]", "");
                            _FileData = _FileData.Replace("[tdcolMethicillinResistance]", "");
                            _FileData = _FileData.Replace("[MethicillinResistance]", "");
                        }
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["Metallobetalactamase"]))
                        {
                            _FileData = _FileData.Replace("[dataMetallobetalactamase]", dttest.Rows[0]["Metallobetalactamase"].ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                            _FileData = _FileData.Replace("[tdcolMetallobetalactamase]", ":");
                            _FileData = _FileData.Replace("[Metallobetalactamase]", "Metallobetalactamase");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataMetallobetalactamase]", "");
                            _FileData = _FileData.Replace("[tdcolMetallobetalactamase]", "");
                            _FileData = _FileData.Replace("[Metallobetalactamase]", "");
                        }
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["InducibleClindamycinResistance"]))
                        {
                            _FileData = _FileData.Replace("[dataInducibleClindamycinResistance]", dttest.Rows[0]["InducibleClindamycinResistance"].ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                            _FileData = _FileData.Replace("[tdcolInducibleClindamycinResistance]", ":");
                            _FileData = _FileData.Replace("[InducibleClindamycinResistance]", "Inducible Clindamycin Resistance");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataInducibleClindamycinResistance]", "");
                            _FileData = _FileData.Replace("[tdcolInducibleClindamycinResistance]", "");
                            _FileData = _FileData.Replace("[InducibleClindamycinResistance]", "");
                        }
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["FluorescentStain"]))
                        {
                            _FileData = _FileData.Replace("[dataFluorescentStain]", dttest.Rows[0]["FluorescentStain"].ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                            _FileData = _FileData.Replace("[tdcolFluorescentStain]", ":");
                            _FileData = _FileData.Replace("[FluorescentStain]", "Fluorescent Stain");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataFluorescentStain]", "");
                            _FileData = _FileData.Replace("[tdcolFluorescentStain]", "");
                            _FileData = _FileData.Replace("[FluorescentStain]", "");
                        }
                        if (!Microsoft.VisualBasic.Information.IsDBNull(dttest.Rows[0]["SpecialStain"]))
                        {
                            _FileData = _FileData.Replace("[dataSpecialStain]", dttest.Rows[0]["SpecialStain"].ToString().Replace("<", "&lt;").Replace(">", "&gt;"));
                            _FileData = _FileData.Replace("[tdcolSpecialStain]", ":");
                            _FileData = _FileData.Replace("[SpecialStain]", "Special Stain");
                        }
                        else
                        {
                            _FileData = _FileData.Replace("[dataSpecialStain]", "");
                            _FileData = _FileData.Replace("[tdcolSpecialStain]", "");
                            _FileData = _FileData.Replace("[SpecialStain]", "");
                        }
                    }
                    else
                    {
                        // Formats other than 7 clear every extended token, plus [Lab] and
                        // [LabCol], which no branch here fills. The same three-token groups are
                        // listed so that each caption, colon and value cell is emptied together.
                        _FileData = _FileData.Replace("[ReceiptDate]", "");
                        _FileData = _FileData.Replace("[RecpDate]", "");
                        _FileData = _FileData.Replace("[RecpDtcol]", "");
                        _FileData = _FileData.Replace("[Lab]", "");
                        _FileData = _FileData.Replace("[LabCol]", "");
                        _FileData = _FileData.Replace("[LabNo]", "");
                        _FileData = _FileData.Replace("[Comments]", "");
                        _FileData = _FileData.Replace("[ResultStatus]", "");
                        _FileData = _FileData.Replace("[ResultHead]", "");
                        _FileData = _FileData.Replace("[Resultcol]", "");
                        _FileData = _FileData.Replace("[Isolation]", "");
                        _FileData = _FileData.Replace("[IsolationHead]", "");
                        _FileData = _FileData.Replace("[IsolationCol]", "");
                        _FileData = _FileData.Replace("[culturename]", "");
                        _FileData = _FileData.Replace("[tdcolculturename]", "");
                        _FileData = _FileData.Replace("[culturehead]", "");
                        _FileData = _FileData.Replace("[datafluidtype]", "");
                        _FileData = _FileData.Replace("[tdfluidtype]", "");
                        _FileData = _FileData.Replace("[tdcolfluidtype]", "");
                        _FileData = _FileData.Replace("[dataSpecimenType]", "");
                        _FileData = _FileData.Replace("[tdcolSpecimenType]", "");
                        _FileData = _FileData.Replace("[SpecimenType]", "");
                        _FileData = _FileData.Replace("[dataSampleVolume]", "");
                        _FileData = _FileData.Replace("[tdcolSampleVolume]", "");
                        _FileData = _FileData.Replace("[SampleVolume]", "");
                        _FileData = _FileData.Replace("[dataAnatomicalSite]", "");
                        _FileData = _FileData.Replace("[tdcolAnatomicalSite]", "");
                        _FileData = _FileData.Replace("[AnatomicalSite]", "");
                        _FileData = _FileData.Replace("[dataStatus]", "");
                        _FileData = _FileData.Replace("[tdcolStatus]", "");
                        _FileData = _FileData.Replace("[Status]", "");
                        _FileData = _FileData.Replace("[dataDtPositivity]", "");
                        _FileData = _FileData.Replace("[tdcolDtPositivity]", "");
                        _FileData = _FileData.Replace("[DtPositivity]", "");
                        _FileData = _FileData.Replace("[dataMicroscopy]", "");
                        _FileData = _FileData.Replace("[tdcolMicroscopy]", "");
                        _FileData = _FileData.Replace("[Microscopy]", "");
                        _FileData = _FileData.Replace("[dataPusCells]", "");
                        _FileData = _FileData.Replace("[tdcolPusCells]", "");
                        _FileData = _FileData.Replace("[PusCells]", "");
                        _FileData = _FileData.Replace("[dataEpithelialCells]", "");
                        _FileData = _FileData.Replace("[tdcolEpithelialCells]", "");
                        _FileData = _FileData.Replace("[EpithelialCells]", "");
                        _FileData = _FileData.Replace("[dataGramStain]", "");
                        _FileData = _FileData.Replace("[tdcolGramStain]", "");
                        _FileData = _FileData.Replace("[dataZiehlNeelsen]", "");
                        _FileData = _FileData.Replace("[tdcolZiehlNeelsen]", "");
                        _FileData = _FileData.Replace("[ZiehlNeelsen]", "");
                        _FileData = _FileData.Replace("[dataGrading]", "");
                        _FileData = _FileData.Replace("[tdcolGrading]", "");
                        _FileData = _FileData.Replace("[Grading]", "");
                        _FileData = _FileData.Replace("[dataESBL]", "");
                        _FileData = _FileData.Replace("[tdcolESBL]", "");
                        _FileData = _FileData.Replace("[ESBL]", "");
                        _FileData = _FileData.Replace("[dataBetaLactamase]", "");
                        _FileData = _FileData.Replace("[tdcolBetaLactamase]", "");
                        _FileData = _FileData.Replace("[BetaLactamase]", "");
                        _FileData = _FileData.Replace("[dataProbableContaminant]", "");
                        _FileData = _FileData.Replace("[tdcolProbableContaminant]", "");
                        _FileData = _FileData.Replace("[ProbableContaminant]", "");
                        _FileData = _FileData.Replace("[dataVRE]", "");
                        _FileData = _FileData.Replace("[tdcolVRE]", "");
                        _FileData = _FileData.Replace("[VRE]", "");
                        _FileData = _FileData.Replace("[dataCarbapenemase]", "");
                        _FileData = _FileData.Replace("[tdcolCarbapenemase]", "");
                        _FileData = _FileData.Replace("[Carbapenemase]", "");
                        _FileData = _FileData.Replace("[dataAMPC]", "");
                        _FileData = _FileData.Replace("[tdcolAMPC]", "");
                        _FileData = _FileData.Replace("[AMPC]", "");
                        _FileData = _FileData.Replace("[dataMethicillinResistance]", "");
                        _FileData = _FileData.Replace("[tdcolMethicillinResistance]", "");
                        _FileData = _FileData.Replace("[MethicillinResistance]", "");
                        _FileData = _FileData.Replace("[dataMetallobetalactamase]", "");
                        _FileData = _FileData.Replace("[tdcolMetallobetalactamase]", "");
                        _FileData = _FileData.Replace("[Metallobetalactamase]", "");
                        _FileData = _FileData.Replace("[dataInducibleClindamycinResistance]", "");
                        _FileData = _FileData.Replace("[tdcolInducibleClindamycinResistance]", "");
                        _FileData = _FileData.Replace("[InducibleClindamycinResistance]", "");
                        _FileData = _FileData.Replace("[dataFluorescentStain]", "");
                        _FileData = _FileData.Replace("[tdcolFluorescentStain]", "");
                        _FileData = _FileData.Replace("[FluorescentStain]", "");
                        _FileData = _FileData.Replace("[dataSpecialStain]", "");
                        _FileData = _FileData.Replace("[tdcolSpecialStain]", "");
                        _FileData = _FileData.Replace("[SpecialStain]", "");
                    }
                    // The group caption gets at most one suffix, tested in order. TSC_CHECKED "P"
                    // gives (PROVISIONAL RESULT) and "N" gives (UNVERIFIED RESULT). Otherwise a
                    // test already printed (TSC_PRINTED "Y") may get (DUPLICATE). The object
                    // comparisons are binary, so lower-case p, n or y match nothing and print the
                    // bare name.
                    if (Microsoft.VisualBasic.CompilerServices.Operators.ConditionalCompareObjectEqual(dttest.Rows[0]["TSC_CHECKED"], "P", false))
                        _FileData = _FileData.Replace("[TestGroup]", System.Web.HttpUtility.HtmlEncode(Convert.ToString(dttest.Rows[0]["TESTGROUPNAME"])) + "(PROVISIONAL RESULT)");
                    else if (Microsoft.VisualBasic.CompilerServices.Operators.ConditionalCompareObjectEqual(dttest.Rows[0]["TSC_CHECKED"], "N", false))
                        _FileData = _FileData.Replace("[TestGroup]", System.Web.HttpUtility.HtmlEncode(Convert.ToString(dttest.Rows[0]["TESTGROUPNAME"])) + "(UNVERIFIED RESULT)");
                    else if (Microsoft.VisualBasic.CompilerServices.Operators.ConditionalCompareObjectEqual(dttest.Rows[0]["TSC_PRINTED"], "Y", false))
                    {
                        // (DUPLICATE) needs three things together: the test printed before, the
                        // page's PrintStat equal to "D", and ShowDuplicate set to 1. A missing
                        // ShowDuplicate key converts to 0, so the encoded group name prints
                        // without a suffix.
                        if (PrintStat == "D")
                        {
                            int dupLabel;
                            dupLabel = Conversions.ToInteger(System.Configuration.ConfigurationManager.AppSettings["ShowDuplicate"]);
                            if (dupLabel == 1)
                            {
                                _FileData = _FileData.Replace("[TestGroup]", System.Web.HttpUtility.HtmlEncode(Convert.ToString(dttest.Rows[0]["TESTGROUPNAME"])) + "(DUPLICATE)");
                            }
                            else
                                _FileData = _FileData.Replace("[TestGroup]", System.Web.HttpUtility.HtmlEncode(Convert.ToString(dttest.Rows[0]["TESTGROUPNAME"])));
                        }
                        else
                            _FileData = _FileData.Replace("[TestGroup]", System.Web.HttpUtility.HtmlEncode(Convert.ToString(dttest.Rows[0]["TESTGROUPNAME"])));
                    }
                    else
                        _FileData = _FileData.Replace("[TestGroup]", System.Web.HttpUtility.HtmlEncode(Convert.ToString(dttest.Rows[0]["TESTGROUPNAME"])));
                }
                else
                {
                    // No microbiology result of the test: its fields stay empty; the caller fills the header, style and NABL.
                    _FileData = System.Text.RegularExpressions.Regex.Replace(_FileData, @"\[(?!HeaderStart\]|HeaderEnd\]|Style\]|NABL\])\w+\]", "");
                    // Leaving here skips organisms, antibiotics and signatures. The negative
                    // lookahead in the pattern keeps exactly the four listed tokens. Any other
                    // bracketed run of word characters, such as [TestGroup] or [LabTechnician], is
                    // deleted, while tokens containing other characters, such as a slash, stay.
                    return;
                }
                // OrgList is reused three times: first for the organism list, then for the
                // antibiotic table header, and finally for the table body rows that replace
                // [MicrobiologyResult] after the format switch.
                string OrgList;
                string GrowthList;
                string growthRemark;
                int intRowCount;
                bool _NoGrowthReport;
                OrgList = "";
                GrowthList = "";
                growthRemark = "";
                // Marks the case of a single no-growth organism. There, the organism, growth and
                // remarks tokens are already consumed, so the list step below must be skipped and
                // organismCount stays 0.
                _NoGrowthReport = false;
                // Organism rows belong to the first master row's MRC_SLNO. With a null or empty
                // table, all three lists stay empty strings, and replacing the tokens with them
                // clears those tokens.
                DataTable dtorganism = new Cylaza.Sysatro.CAS.Domain.LabResultBLL().GetOrganismDataForPrint(Convert.ToString(dttest.Rows[0]["MRC_SLNO"]));
                if (!Microsoft.VisualBasic.Information.IsNothing(dtorganism) && dtorganism.Rows.Count > 0)
                {
                    // A value of 1 selects compact lists without classes and allows the no-growth
                    // report. Any other value uses lists with organism and remarks classes, and
                    // leaves the growth item of a row blank when its code is missing or NGRO.
                    if (hideOrgGrowth == 1)
                    {
                        DataTable dtOrganismTemp;
                        // Distinct (ORGCODE, GROWTH) pairs that have a code decide the layout;
                        // rows whose code is null are dropped by the row filter. Exactly one pair
                        // whose code is NGRO means the only entry is a no-growth result. Two NGRO
                        // rows with different growth text form two pairs and go to the list path.
                        dtOrganismTemp = new DataView(new DataView(dtorganism).ToTable(true, "ORGCODE", "GROWTH"), "[ORGCODE] IS NOT NULL", "", DataViewRowState.CurrentRows).ToTable();
                        if (dtOrganismTemp.Rows.Count == 1)
                        {
                            if (Microsoft.VisualBasic.CompilerServices.Operators.ConditionalCompareObjectEqual(dtOrganismTemp.Rows[0]["ORGCODE"], "NGRO", false))
                            {
                                // The no-growth report empties the organism, growth and remarks
                                // tokens. It also removes, as literal text, four fixed
                                // sensitivity-code sentences and the captions Organisms Isolated,
                                // Growth and Remarks from the template, leaving only the Report
                                // row below.
                                _FileData = _FileData.Replace("[Organisms]", "");
                                _FileData = _FileData.Replace("[Growth]", "");
                                _FileData = _FileData.Replace("[GrowthRemarks]", "");
                                _FileData = _FileData.Replace("<sup>*</sup><i><b>Sensitivity Code :- </b></i><b>R</b>-Resistive,<b>S</b>-Sensitive,<b>I</b>-Intermediate Sensitive.", "");
                                _FileData = _FileData.Replace("<sup>*</sup><i><b>Sensitivity Code :- </b></i><b>R</b>-Resistive,<b>S</b>-Sensitive,<b>MS</b>-Moderate Sensitive.", "");
                                _FileData = _FileData.Replace("<sup>*</sup><i><b>Sensitivity Code :- </b></i><b>R</b>-Resistive,<b>S</b>-Sensitive,<b>I/MS</b>-Moderate Sensitive.", "");
                                _FileData = _FileData.Replace("<sup>*</sup><i><b>Sensitivity Code :- </b></i><b>R</b>-Resistive,<b>S</b>-Sensitive,<b>I/MS</b>-Intermediate Sensitive.", "");
                                _FileData = _FileData.Replace("Organisms Isolated :", "");
                                _FileData = _FileData.Replace("Growth :", "");
                                _FileData = _FileData.Replace("Remarks :", "");
                                // The Report row is a complete three-cell table row: caption,
                                // colon and the encoded GROWTH text, or a --- span when GROWTH is
                                // null. Every other path empties [GrowthReport].
                                _FileData = _FileData.Replace("[GrowthReport]", Convert.ToString("<tr><td style='text-align: left; vertical-align: top;'>Report</td><td style='width: 20px; text-align: center; vertical-align: top;'>:</td><td style='vertical-align: top;'>" + (Microsoft.VisualBasic.Information.IsDBNull(dtOrganismTemp.Rows[0]["GROWTH"]) ? "<span class='nodata'>---</span>" : System.Web.HttpUtility.HtmlEncode(dtOrganismTemp.Rows[0]["GROWTH"].ToString())) + "</td></tr>"));
                                _NoGrowthReport = true;
                            }
                            else
                            {
                                // The three ordered lists are built in step, one item per organism
                                // row. Item n of each list therefore belongs to the same organism
                                // when the template sets the lists side by side.
                                OrgList = "<ol>";
                                GrowthList = "<ol class='olGrowth'>";
                                growthRemark = "<ol>";
                                for (intRowCount = 0; intRowCount <= (dtorganism.Rows.Count - 1); intRowCount++)
                                {
                                    OrgList = Convert.ToString(OrgList + "<li>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtorganism.Rows[intRowCount]["ORC_DESC"])) + "</li>");
                                    // A row coded NGRO shows --- as its growth, as does a null
                                    // GROWTH; otherwise the text goes through the escape and
                                    // superscript chain. A null ORGCODE is first turned into a
                                    // space, so it never equals NGRO and its growth still prints.
                                    GrowthList = GrowthList + "<li>" + (Microsoft.VisualBasic.CompilerServices.Operators.ConditionalCompareObjectEqual((Microsoft.VisualBasic.Information.IsDBNull(dtorganism.Rows[intRowCount]["ORGCODE"]) ? " " : dtorganism.Rows[intRowCount]["ORGCODE"]), "NGRO", false) ? "<span class='nodata'>---</span>" : (Microsoft.VisualBasic.Information.IsDBNull(dtorganism.Rows[intRowCount]["GROWTH"]) ? "<span class='nodata'>---</span>" : dtorganism.Rows[intRowCount]["GROWTH"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>"))) + "</li>";
                                    // A null remark becomes a single space. The item is still
                                    // written, so the remarks list keeps the same length as the
                                    // organism list.
                                    growthRemark = growthRemark + "<li>" + (Microsoft.VisualBasic.Information.IsDBNull(dtorganism.Rows[intRowCount]["GROWTH_REMARKS"]) ? " " : dtorganism.Rows[intRowCount]["GROWTH_REMARKS"].ToString().Replace("<", "&lt;").Replace(">", "&gt;")) + "</li>";
                                }
                                OrgList = OrgList + "</ol>";
                                GrowthList = GrowthList + "</ol>";
                                growthRemark = growthRemark + "</ol>";
                            }
                        }
                        else
                        {
                            // Zero or several distinct organism codes lead here, and the lists are
                            // built exactly as in the branch above. Zero happens when every
                            // organism row has a null code.
                            OrgList = "<ol>";
                            GrowthList = "<ol class='olGrowth'>";
                            growthRemark = "<ol>";
                            for (intRowCount = 0; intRowCount <= (dtorganism.Rows.Count - 1); intRowCount++)
                            {
                                OrgList = Convert.ToString(OrgList + "<li>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtorganism.Rows[intRowCount]["ORC_DESC"])) + "</li>");
                                GrowthList = GrowthList + "<li>" + (Microsoft.VisualBasic.CompilerServices.Operators.ConditionalCompareObjectEqual((Microsoft.VisualBasic.Information.IsDBNull(dtorganism.Rows[intRowCount]["ORGCODE"]) ? " " : dtorganism.Rows[intRowCount]["ORGCODE"]), "NGRO", false) ? "<span class='nodata'>---</span>" : (Microsoft.VisualBasic.Information.IsDBNull(dtorganism.Rows[intRowCount]["GROWTH"]) ? "<span class='nodata'>---</span>" : dtorganism.Rows[intRowCount]["GROWTH"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>"))) + "</li>";
                                growthRemark = growthRemark + "<li>" + (Microsoft.VisualBasic.Information.IsDBNull(dtorganism.Rows[intRowCount]["GROWTH_REMARKS"]) ? " " : dtorganism.Rows[intRowCount]["GROWTH_REMARKS"].ToString().Replace("<", "&lt;").Replace(">", "&gt;")) + "</li>";
                            }
                            OrgList = OrgList + "</ol>";
                            GrowthList = GrowthList + "</ol>";
                            growthRemark = growthRemark + "</ol>";
                        }
                    }
                    else
                    {
                        // Default layout: the lists carry the olOrganism, olGrowth and olRemarks
                        // classes for the template's styles. Organism names are fully encoded,
                        // while remarks only have < and > escaped.
                        OrgList = "<ol class='olOrganism'>";
                        GrowthList = "<ol class='olGrowth'>";
                        growthRemark = "<ol class='olRemarks' >";
                        for (intRowCount = 0; intRowCount <= (dtorganism.Rows.Count - 1); intRowCount++)
                        {
                            OrgList = Convert.ToString(OrgList + "<li>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtorganism.Rows[intRowCount]["ORC_DESC"])) + "</li>");
                            // Here a missing code or NGRO gives an empty growth item rather than
                            // ---. Only a coded organism with null GROWTH shows the --- span.
                            GrowthList = GrowthList + "<li>" + (Microsoft.VisualBasic.Information.IsDBNull(dtorganism.Rows[intRowCount]["ORGCODE"]) ? "" : (Microsoft.VisualBasic.CompilerServices.Operators.ConditionalCompareObjectEqual(dtorganism.Rows[intRowCount]["ORGCODE"], "NGRO", false) ? "" : (Microsoft.VisualBasic.Information.IsDBNull(dtorganism.Rows[intRowCount]["GROWTH"]) ? "<span class='nodata'>---</span>" : dtorganism.Rows[intRowCount]["GROWTH"].ToString().Replace("<", "&lt;").Replace(">", "&gt;").Replace("^^", "<sup>").Replace("/^", "</sup>")))) + "</li>";
                            growthRemark = growthRemark + "<li>" + (Microsoft.VisualBasic.Information.IsDBNull(dtorganism.Rows[intRowCount]["GROWTH_REMARKS"]) ? " " : dtorganism.Rows[intRowCount]["GROWTH_REMARKS"].ToString().Replace("<", "&lt;").Replace(">", "&gt;")) + "</li>";
                        }
                        OrgList = OrgList + "</ol>";
                        GrowthList = GrowthList + "</ol>";
                        growthRemark = growthRemark + "</ol>";
                    }
                }
                // Skipped after the no-growth report, whose tokens are already gone. With no
                // organism rows the lists are empty strings, so these replaces clear the tokens.
                if (!_NoGrowthReport)
                {
                    _FileData = _FileData.Replace("[Organisms]", OrgList.ToString());
                    _FileData = _FileData.Replace("[Growth]", GrowthList);
                    // The Remarks caption is removed when there are no lists, or when the compact
                    // list holds exactly four blank items. For example, four organisms with null
                    // remarks give "<ol><li> </li><li> </li><li> </li><li> </li></ol>", which
                    // matches. Other counts of blank items, and the classed default list, keep the
                    // caption.
                    if (growthRemark.Trim().Length == 0 || String.Compare(growthRemark.Trim(), "<ol><li> </li><li> </li><li> </li><li> </li></ol>") == 0)
                    {
                        _FileData = _FileData.Replace("Remarks :", "");
                    }
                    _FileData = _FileData.Replace("[GrowthRemarks]", growthRemark);
                    _FileData = _FileData.Replace("[GrowthReport]", "");
                    // Counts organism rows that have a description, not distinct organisms. Three
                    // such rows give 3, and format 4 then draws three numbered organism columns
                    // per half of the table.
                    organismCount = dtorganism.Select("[ORC_DESC] IS NOT NULL").Count();
                }

                OrgList = "";
                // Antibiotic rows are fetched for the same MRC_SLNO. Formats 5 and 7 fetch them
                // again through GetAntiBioticsPrintModified with a flag, and use that table
                // instead.
                DataTable dtAntibiotics = new Cylaza.Sysatro.CAS.Domain.LabResultBLL().GetAntibioticsPrint(dttest.Rows[0]["MRC_SLNO"]);
                Cylaza.Sysatro.CAS.Core.MicrobiologyResultMaster _MicrobiologyResultMasterType7;
                // Only format 7 loads the result master object, which holds stain descriptions and
                // per-organism markers. It is keyed by the bill values and the master row's
                // PD_CODE rather than the pdcode argument. For other formats it stays null.
                if (strMicroType == "7")
                {
                    _MicrobiologyResultMasterType7 = new Cylaza.Sysatro.CAS.Domain.LabResultBLL().GetExistingMicrobiologyResultType7(bmcslno, bmccnt, Convert.ToString(dttest.Rows[0]["PD_CODE"]));
                }
                else
                {
                    _MicrobiologyResultMasterType7 = null;
                }
                // A table is drawn when there are antibiotic rows or, for format 7, when the
                // master object exists. A format 7 report can therefore show its stain box and
                // organism blocks with no antibiotic rows at all.
                if ((!Microsoft.VisualBasic.Information.IsNothing(dtAntibiotics)) | _MicrobiologyResultMasterType7 != null)
                {
                    if (dtAntibiotics.Rows.Count > 0 | _MicrobiologyResultMasterType7 != null)
                    {
                        // Every case first puts a header that contains a [MicrobiologyResult]
                        // token into [AntibioticSensitivity]. It then empties OrgList and builds
                        // only the body rows, and the token is filled after the switch. A code
                        // with no case writes no table and leaves OrgList empty.
                        switch (strMicroType)
                        {
                            // Format 0 puts two antibiotics in each table row. Each has a
                            // description, four organism result cells and its minimum zone, so a
                            // full row has 12 cells under two header groups of Antibiotic,
                            // Organism 1 to 4 and Min. Zone.
                            case "0":
                                {
                                    OrgList = "<div align='center'>";
                                    OrgList += "<b><i><u>ANTIBIOTIC SENSITIVITY</u></i></b></div><br />";
                                    OrgList += "<div align='left'>";
                                    OrgList += "<table width='100%'  cellpadding='2' cellspacing='0'>";
                                    OrgList += "<tr>";
                                    OrgList += "<td style='border:1px solid #000;border-right:none;' rowspan='2'><b>Antibiotic</b></td>";
                                    OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;' colspan='4' align='center'><b>Organism</b></td>";
                                    OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;border-left:1px solid #000;' rowspan='2'><b>Min. Zone</b></td>";
                                    OrgList += "<td style='border:1px solid #000;' rowspan='2'><b>Antibiotic</b></td>";
                                    OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;' colspan='4' align='center'><b>Organism</b></td>";
                                    OrgList += "<td style='border:1px solid #000;' rowspan='2'><b>Min. Zone</b></td>";
                                    OrgList += "</tr>";
                                    OrgList += " <tr>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>1</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>2</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>3</td>";
                                    OrgList += "<td style='border-bottom:1px solid #000;'>4</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>1</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>2</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>3</td>";
                                    OrgList += "<td style='border-bottom:1px solid #000;'>4</td>";
                                    OrgList += " </tr>";
                                    OrgList += "<tbody>";
                                    OrgList += "[MicrobiologyResult]";
                                    OrgList += "</tbody>";
                                    OrgList += " </table>";
                                    OrgList += "</div>";
                                    // The header with its [MicrobiologyResult] token goes into the
                                    // template now. OrgList is then cleared so it collects only
                                    // body rows for the replace after the switch.
                                    _FileData = _FileData.Replace("[AntibioticSensitivity]", OrgList.ToString());
                                    OrgList = "";
                                    // i steps by 2, so table row k shows antibiotics 2k and 2k+1.
                                    // With 5 antibiotics the rows hold (0,1), (2,3) and (4 with
                                    // padding). With none, the loop does not run and the table has
                                    // only its header.
                                    for (int i = 0; i <= dtAntibiotics.Rows.Count - 1; i += 2)
                                    {
                                        OrgList += "<tr>";
                                        // All values are HTML-encoded through Convert.ToString,
                                        // which turns a DB null into an empty string, so a missing
                                        // result prints as an empty bordered cell.
                                        OrgList = Convert.ToString(OrgList + "<td nowrap style='border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i]["ANC_DESC"])) + "</td>");
                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i]["MRC_SEN1"])) + "</td>");
                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i]["MRC_SEN2"])) + "</td>");
                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i]["MRC_SEN3"])) + "</td>");
                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i]["MRC_SEN4"])) + "</td>");
                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i]["ANC_MINIMUM"])) + "</td>");
                                        // With an odd count, the right half of the last row is
                                        // missing. Six &nbsp; cells, one for each cell an
                                        // antibiotic would take, keep the grid's borders complete.
                                        if ((i + 1) < dtAntibiotics.Rows.Count)
                                        {
                                            OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i + 1]["ANC_DESC"])) + "</td>");
                                            OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i + 1]["MRC_SEN1"])) + "</td>");
                                            OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i + 1]["MRC_SEN2"])) + "</td>");
                                            OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i + 1]["MRC_SEN3"])) + "</td>");
                                            OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i + 1]["MRC_SEN4"])) + "</td>");
                                            OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i + 1]["ANC_MINIMUM"])) + "</td>");
                                        }
                                        else
                                        {
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                        }
                                        OrgList += "</tr>";
                                    }
                                    break;
                                }

                            // Format 1 uses format 0's grid. Each result cell shows at most two
                            // characters of the result and, when an MIC is stored, adds the MIC
                            // below it in small grey italics. Descriptions and minimum zones are
                            // still fully encoded.
                            case "1":
                                {
                                    OrgList = "<div align='center'>";
                                    OrgList += "<b><i><u>ANTIBIOTIC SENSITIVITY</u></i></b></div><br />";
                                    OrgList += "<div align='left'>";
                                    OrgList += "<table width='100%'  cellpadding='2' cellspacing='0'>";
                                    OrgList += "<tr>";
                                    OrgList += "<td style='border:1px solid #000;border-right:none;' rowspan='2'><b>Antibiotic</b></td>";
                                    OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;' colspan='4' align='center'><b>Organism</b></td>";
                                    OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;border-left:1px solid #000;' rowspan='2'><b>Min. Zone</b></td>";
                                    OrgList += "<td style='border:1px solid #000;' rowspan='2'><b>Antibiotic</b></td>";
                                    OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;' colspan='4' align='center'><b>Organism</b></td>";
                                    OrgList += "<td style='border:1px solid #000;' rowspan='2'><b>Min. Zone</b></td>";
                                    OrgList += "</tr>";
                                    OrgList += " <tr>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>1</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>2</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>3</td>";
                                    OrgList += "<td style='border-bottom:1px solid #000;'>4</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>1</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>2</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>3</td>";
                                    OrgList += "<td style='border-bottom:1px solid #000;'>4</td>";
                                    OrgList += " </tr>";
                                    OrgList += "<tbody>";
                                    OrgList += "[MicrobiologyResult]";
                                    OrgList += "</tbody>";
                                    OrgList += " </table>";
                                    OrgList += "</div>";
                                    _FileData = _FileData.Replace("[AntibioticSensitivity]", OrgList.ToString());
                                    OrgList = "";
                                    for (int i = 0; i <= dtAntibiotics.Rows.Count - 1; i += 2)
                                    {
                                        OrgList += "<tr>";
                                        OrgList = Convert.ToString(OrgList + "<td nowrap style='border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i]["ANC_DESC"])) + "</td>");
                                        // Putting a space in front and keeping the two rightmost
                                        // characters aligns the codes: "S" gives " S", "MS" gives
                                        // "MS", a DB null gives " ", and "ABC" is cut to "BC". The
                                        // MIC under it only has < and > escaped.
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + Strings.Right(Convert.ToString(" " + dtAntibiotics.Rows[i]["MRC_SEN1"]), 2) + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_MIC1"]) ? "" : ("<br /><span style='color: #ccc !important; font-style: italic;font-size:10px;'>" + dtAntibiotics.Rows[i]["MRC_MIC1"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</span>")) + "</td>";
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + Strings.Right(Convert.ToString(" " + dtAntibiotics.Rows[i]["MRC_SEN2"]), 2) + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_MIC2"]) ? "" : ("<br /><span style='color: #ccc !important; font-style: italic;font-size:10px;'>" + dtAntibiotics.Rows[i]["MRC_MIC2"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</span>")) + "</td>";
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + Strings.Right(Convert.ToString(" " + dtAntibiotics.Rows[i]["MRC_SEN3"]), 2) + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_MIC3"]) ? "" : ("<br /><span style='color: #ccc !important; font-style: italic;font-size:10px;'>" + dtAntibiotics.Rows[i]["MRC_MIC3"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</span>")) + "</td>";
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + Strings.Right(Convert.ToString(" " + dtAntibiotics.Rows[i]["MRC_SEN4"]), 2) + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_MIC4"]) ? "" : ("<br /><span style='color: #ccc !important; font-style: italic;font-size:10px;'>" + dtAntibiotics.Rows[i]["MRC_MIC4"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</span>")) + "</td>";
                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i]["ANC_MINIMUM"])) + "</td>");
                                        // The right-hand antibiotic repeats the same cell
                                        // building. Without one, six padding cells stand in for
                                        // its description, four results and minimum zone.
                                        if ((i + 1) < dtAntibiotics.Rows.Count)
                                        {
                                            OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i + 1]["ANC_DESC"])) + "</td>");
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + Strings.Right(Convert.ToString(" " + dtAntibiotics.Rows[i + 1]["MRC_SEN1"]), 2) + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_MIC1"]) ? "" : ("<br /><span style='color: #ccc !important; font-style: italic;font-size:10px;'>" + dtAntibiotics.Rows[i + 1]["MRC_MIC1"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</span>")) + "</td>";
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + Strings.Right(Convert.ToString(" " + dtAntibiotics.Rows[i + 1]["MRC_SEN2"]), 2) + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_MIC2"]) ? "" : ("<br /><span style='color: #ccc !important; font-style: italic;font-size:10px;'>" + dtAntibiotics.Rows[i + 1]["MRC_MIC2"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</span>")) + "</td>";
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + Strings.Right(Convert.ToString(" " + dtAntibiotics.Rows[i + 1]["MRC_SEN3"]), 2) + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_MIC3"]) ? "" : ("<br /><span style='color: #ccc !important; font-style: italic;font-size:10px;'>" + dtAntibiotics.Rows[i + 1]["MRC_MIC3"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</span>")) + "</td>";
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + Strings.Right(Convert.ToString(" " + dtAntibiotics.Rows[i + 1]["MRC_SEN4"]), 2) + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_MIC4"]) ? "" : ("<br /><span style='color: #ccc !important; font-style: italic;font-size:10px;'>" + dtAntibiotics.Rows[i + 1]["MRC_MIC4"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</span>")) + "</td>";
                                            OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i + 1]["ANC_MINIMUM"])) + "</td>");
                                        }
                                        else
                                        {
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                        }
                                        OrgList += "</tr>";
                                    }
                                    break;
                                }

                            // Format 2 gives each organism a Result and an MIC column under its
                            // number, 8 columns per half. A full row therefore holds 18 cells, 9
                            // per antibiotic, under a three-row header.
                            case "2":
                                {
                                    OrgList = "<div align='center'>";
                                    OrgList += "<b><i><u>ANTIBIOTIC SENSITIVITY</u></i></b></div><br />";
                                    OrgList += "<div align='left'>";
                                    OrgList += "<table width='100%'  cellpadding='2' cellspacing='0'>";
                                    OrgList += "<tr>";
                                    OrgList += "<td style='border:1px solid #000;width:13%;' rowspan='3'><b>Antibiotic</b></td>";
                                    OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='8'><b>Organism</b></td>";
                                    OrgList += "<td style='border:1px solid #000;width:13%;' rowspan='3'><b>Antibiotic</b></td>";
                                    OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;border-right:1px solid #000;text-align:center;' colspan='8' ><b>Organism</b></td>";
                                    OrgList += "</tr>";
                                    OrgList += " <tr>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='2'>1</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='2'>2</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='2'>3</td>";
                                    OrgList += "<td style='border-bottom:1px solid #000;text-align:center;' colspan='2'>4</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='2'>1</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='2'>2</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='2'>3</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='2'>4</td>";
                                    OrgList += " </tr>";
                                    OrgList += " <tr>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;white-space:nowrap;width:8%;'>Result</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;width:7%;'>MIC</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;white-space:nowrap;width:8%;'>Result</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;width:7%;'>MIC</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;white-space:nowrap;width:8%;'>Result</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;width:7%;'>MIC</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;white-space:nowrap;width:8%;'>Result</td>";
                                    OrgList += "<td style='border-bottom:1px solid #000;width:7%;'>MIC</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;white-space:nowrap;width:8%;'>Result</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;width:7%;'>MIC</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;white-space:nowrap;width:8%;'>Result</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;width:7%;'>MIC</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;white-space:nowrap;width:8%;'>Result</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;width:7%;'>MIC</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;white-space:nowrap;width:8%;'>Result</td>";
                                    OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;width:7%;'>MIC</td>";
                                    OrgList += " </tr>";
                                    OrgList += "<tbody>";
                                    OrgList += "[MicrobiologyResult]";
                                    OrgList += "</tbody>";
                                    OrgList += " </table>";
                                    OrgList += "</div>";
                                    _FileData = _FileData.Replace("[AntibioticSensitivity]", OrgList.ToString());
                                    OrgList = "";
                                    for (int i = 0; i <= dtAntibiotics.Rows.Count - 1; i += 2)
                                    {
                                        OrgList += "<tr>";
                                        OrgList = Convert.ToString(OrgList + "<td nowrap style='border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i]["ANC_DESC"])) + "</td>");
                                        // Result codes "MS" are shown as "I". The replace works on
                                        // substrings, so any "MS" inside a longer code changes
                                        // too. A DB null result prints empty, and the result text
                                        // is not otherwise escaped.
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_SEN1"]) ? "" : dtAntibiotics.Rows[i]["MRC_SEN1"].ToString().Replace("MS", "I")) + "</td>";
                                        // MIC values escape > and < as numeric entities and raise
                                        // * to a superscript: "<=0.25*" prints as
                                        // &#60;=0.25<sup>*</sup>. A DB null prints an empty cell.
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_MIC1"]) ? "" : dtAntibiotics.Rows[i]["MRC_MIC1"].ToString().Replace(">", "&#62;").Replace("<", "&#60;").Replace("*", "<sup>*</sup>")) + "</td>";
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_SEN2"]) ? "" : dtAntibiotics.Rows[i]["MRC_SEN2"].ToString().Replace("MS", "I")) + "</td>";
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_MIC2"]) ? "" : dtAntibiotics.Rows[i]["MRC_MIC2"].ToString().Replace(">", "&#62;").Replace("<", "&#60;").Replace("*", "<sup>*</sup>")) + "</td>";
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_SEN3"]) ? "" : dtAntibiotics.Rows[i]["MRC_SEN3"].ToString().Replace("MS", "I")) + "</td>";
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_MIC3"]) ? "" : dtAntibiotics.Rows[i]["MRC_MIC3"].ToString().Replace(">", "&#62;").Replace("<", "&#60;").Replace("*", "<sup>*</sup>")) + "</td>";
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_SEN4"]) ? "" : dtAntibiotics.Rows[i]["MRC_SEN4"].ToString().Replace("MS", "I")) + "</td>";
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_MIC4"]) ? "" : dtAntibiotics.Rows[i]["MRC_MIC4"].ToString().Replace(">", "&#62;").Replace("<", "&#60;").Replace("*", "<sup>*</sup>")) + "</td>";
                                        // Without a right-hand antibiotic, nine padding cells
                                        // cover its description plus the eight result and MIC
                                        // cells.
                                        if ((i + 1) < dtAntibiotics.Rows.Count)
                                        {
                                            OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i + 1]["ANC_DESC"])) + "</td>");
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_SEN1"]) ? "" : dtAntibiotics.Rows[i + 1]["MRC_SEN1"].ToString().Replace("MS", "I")) + "</td>";
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_MIC1"]) ? "" : dtAntibiotics.Rows[i + 1]["MRC_MIC1"].ToString().Replace(">", "&#62;").Replace("<", "&#60;").Replace("*", "<sup>*</sup>")) + "</td>";
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_SEN2"]) ? "" : dtAntibiotics.Rows[i + 1]["MRC_SEN2"].ToString().Replace("MS", "I")) + "</td>";
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_MIC2"]) ? "" : dtAntibiotics.Rows[i + 1]["MRC_MIC2"].ToString().Replace(">", "&#62;").Replace("<", "&#60;").Replace("*", "<sup>*</sup>")) + "</td>";
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_SEN3"]) ? "" : dtAntibiotics.Rows[i + 1]["MRC_SEN3"].ToString().Replace("MS", "I")) + "</td>";
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_MIC3"]) ? "" : dtAntibiotics.Rows[i + 1]["MRC_MIC3"].ToString().Replace(">", "&#62;").Replace("<", "&#60;").Replace("*", "<sup>*</sup>")) + "</td>";
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_SEN4"]) ? "" : dtAntibiotics.Rows[i + 1]["MRC_SEN4"].ToString().Replace("MS", "I")) + "</td>";
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_MIC4"]) ? "" : dtAntibiotics.Rows[i + 1]["MRC_MIC4"].ToString().Replace(">", "&#62;").Replace("<", "&#60;").Replace("*", "<sup>*</sup>")) + "</td>";
                                        }
                                        else
                                        {
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                        }
                                        OrgList += "</tr>";
                                    }
                                    break;
                                }

                            // Format 3 drops the Min. Zone column. Each antibiotic takes five
                            // cells, a description and four organism results, all fully
                            // HTML-encoded, and the title block has a fixed height instead of a
                            // line break.
                            case "3":
                                {
                                    OrgList = "<div align='center' style='height:30px;'>";
                                    OrgList += "<b><i><u>ANTIBIOTIC SENSITIVITY</u></i></b></div>";
                                    OrgList += "<div align='left'>";
                                    OrgList += "<table width='100%'  cellpadding='3' cellspacing='0'>";
                                    OrgList += "<tr>";
                                    OrgList += "<td style='border:1px solid #000;border-right:none;' rowspan='2'><b>Antibiotic</b></td>";
                                    OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;' colspan='4' align='center'><b>Organism</b></td>";
                                    OrgList += "<td style='border:1px solid #000;' rowspan='2'><b>Antibiotic</b></td>";
                                    OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;border-right:1px solid #000;' colspan='4' align='center'><b>Organism</b></td>";
                                    OrgList += "</tr>";
                                    OrgList += " <tr>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>1</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>2</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>3</td>";
                                    OrgList += "<td style='border-bottom:1px solid #000;'>4</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>1</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>2</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>3</td>";
                                    OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>4</td>";
                                    OrgList += " </tr>";
                                    OrgList += "<tbody>";
                                    OrgList += "[MicrobiologyResult]";
                                    OrgList += "</tbody>";
                                    OrgList += " </table>";
                                    OrgList += "</div>";
                                    _FileData = _FileData.Replace("[AntibioticSensitivity]", OrgList.ToString());
                                    OrgList = "";
                                    for (int i = 0; i <= dtAntibiotics.Rows.Count - 1; i += 2)
                                    {
                                        OrgList += "<tr>";
                                        OrgList = Convert.ToString(OrgList + "<td nowrap style='border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i]["ANC_DESC"])) + "</td>");
                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i]["MRC_SEN1"])) + "</td>");
                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i]["MRC_SEN2"])) + "</td>");
                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i]["MRC_SEN3"])) + "</td>");
                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i]["MRC_SEN4"])) + "</td>");
                                        // A missing right-hand antibiotic is padded with five
                                        // cells, matching the five it would have taken.
                                        if ((i + 1) < dtAntibiotics.Rows.Count)
                                        {
                                            OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i + 1]["ANC_DESC"])) + "</td>");
                                            OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i + 1]["MRC_SEN1"])) + "</td>");
                                            OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i + 1]["MRC_SEN2"])) + "</td>");
                                            OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i + 1]["MRC_SEN3"])) + "</td>");
                                            OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i + 1]["MRC_SEN4"])) + "</td>");
                                        }
                                        else
                                        {
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                        }
                                        OrgList += "</tr>";
                                    }
                                    break;
                                }

                            // Format 4 sizes the Organism groups by organismCount instead of a
                            // fixed four. With 3 organisms, each half's Organism heading spans 3
                            // columns and the numbered cells read 1, 2, 3.
                            case "4":
                                {
                                    OrgList = "<div align='center'>";
                                    OrgList += "<b><i><u>ANTIBIOTIC SENSITIVITY</u></i></b></div><br />";
                                    OrgList += "<div align='left'>";
                                    OrgList += "<table width='100%'  cellpadding='2' cellspacing='0'>";
                                    OrgList += "<tr>";
                                    OrgList += "<td style='border:1px solid #000;border-right:none;' rowspan='2'><b>Antibiotic</b></td>";
                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-bottom:1px solid #000;' colspan='" + Convert.ToString(organismCount) + "' align='center'><b>Organism</b></td>";
                                    OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;border-left:1px solid #000;' rowspan='2'><b>Min. Zone</b></td>";
                                    OrgList += "<td style='border:1px solid #000;' rowspan='2'><b>Antibiotic</b></td>";
                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-bottom:1px solid #000;' colspan='" + Convert.ToString(organismCount) + "' align='center'><b>Organism</b></td>";
                                    OrgList += "<td style='border:1px solid #000;' rowspan='2'><b>Min. Zone</b></td>";
                                    OrgList += "</tr>";
                                    OrgList += " <tr>";
                                    {
                                        int loopTo = organismCount - 1;
                                        for (int i = 0; i <= loopTo; i++)
                                        {
                                            // The last numbered cell of each group has no right
                                            // border of its own; the Min. Zone header cell beside
                                            // it draws that line. With organismCount 0, both loops
                                            // run zero times and no numbered cells are written.
                                            if (i != organismCount - 1)
                                            {
                                                OrgList = OrgList + "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>" + Convert.ToString((i + 1)) + "</td>";
                                            }
                                            else
                                            {
                                                OrgList = OrgList + "<td style='border-bottom:1px solid #000;'>" + Convert.ToString((i + 1)) + "</td>";
                                            }
                                        }
                                    }
                                    {
                                        // The second loop repeats the same numbering for the
                                        // right-hand antibiotic's organism group.
                                        int loopTo1 = organismCount - 1;
                                        for (int i = 0; i <= loopTo1; i++)
                                        {
                                            if (i != organismCount - 1)
                                            {
                                                OrgList = OrgList + "<td style='border-right:1px solid #000;border-bottom:1px solid #000;'>" + Convert.ToString((i + 1)) + "</td>";
                                            }
                                            else
                                            {
                                                OrgList = OrgList + "<td style='border-bottom:1px solid #000;'>" + Convert.ToString((i + 1)) + "</td>";
                                            }
                                        }
                                    }
                                    OrgList += " </tr>";
                                    OrgList += "<tbody>";
                                    OrgList += "[MicrobiologyResult]";
                                    OrgList += "</tbody>";
                                    OrgList += " </table>";
                                    OrgList += "</div>";
                                    _FileData = _FileData.Replace("[AntibioticSensitivity]", OrgList.ToString());
                                    OrgList = "";
                                    for (int i = 0; i <= dtAntibiotics.Rows.Count - 1; i += 2)
                                    {
                                        OrgList += "<tr>";
                                        OrgList = Convert.ToString(OrgList + "<td nowrap style='border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i]["ANC_DESC"])) + "</td>");
                                        // Only as many result columns as there are organisms are
                                        // written: with organismCount 2, MRC_SEN1 and MRC_SEN2.
                                        // The values are appended through their object string
                                        // form, so a DB null prints empty.
                                        switch (organismCount)
                                        {
                                            case 1:
                                                {
                                                    OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i]["MRC_SEN1"] + "</td>");
                                                    break;
                                                }

                                            case 2:
                                                {
                                                    OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i]["MRC_SEN1"] + "</td>");
                                                    OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i]["MRC_SEN2"] + "</td>");
                                                    break;
                                                }

                                            case 3:
                                                {
                                                    OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i]["MRC_SEN1"] + "</td>");
                                                    OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i]["MRC_SEN2"] + "</td>");
                                                    OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i]["MRC_SEN3"] + "</td>");
                                                    break;
                                                }

                                            case 4:
                                                {
                                                    OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i]["MRC_SEN1"] + "</td>");
                                                    OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i]["MRC_SEN2"] + "</td>");
                                                    OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i]["MRC_SEN3"] + "</td>");
                                                    OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i]["MRC_SEN4"] + "</td>");
                                                    break;
                                                }
                                        }
                                        // The minimum zone follows the organism cells and is fully
                                        // encoded, as in formats 0 and 1.
                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i]["ANC_MINIMUM"])) + "</td>");
                                        if ((i + 1) < dtAntibiotics.Rows.Count)
                                        {
                                            OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i + 1]["ANC_DESC"])) + "</td>");
                                            switch (organismCount)
                                            {
                                                case 1:
                                                    {
                                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i + 1]["MRC_SEN1"] + "</td>");
                                                        break;
                                                    }

                                                case 2:
                                                    {
                                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i + 1]["MRC_SEN1"] + "</td>");
                                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i + 1]["MRC_SEN2"] + "</td>");
                                                        break;
                                                    }

                                                case 3:
                                                    {
                                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i + 1]["MRC_SEN1"] + "</td>");
                                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i + 1]["MRC_SEN2"] + "</td>");
                                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i + 1]["MRC_SEN3"] + "</td>");
                                                        break;
                                                    }

                                                case 4:
                                                    {
                                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i + 1]["MRC_SEN1"] + "</td>");
                                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i + 1]["MRC_SEN2"] + "</td>");
                                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i + 1]["MRC_SEN3"] + "</td>");
                                                        OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + dtAntibiotics.Rows[i + 1]["MRC_SEN4"] + "</td>");
                                                        break;
                                                    }
                                            }
                                            OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i + 1]["ANC_MINIMUM"])) + "</td>");
                                        }
                                        else
                                        {
                                            // Padding mirrors a filled half: one cell for the
                                            // description, organismCount cells, and one for the
                                            // minimum zone. With 2 organisms that is four cells.
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            switch (organismCount)
                                            {
                                                case 1:
                                                    {
                                                        OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                                        break;
                                                    }

                                                case 2:
                                                    {
                                                        OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                                        OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                                        break;
                                                    }

                                                case 3:
                                                    {
                                                        OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                                        OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                                        OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                                        break;
                                                    }

                                                case 4:
                                                    {
                                                        OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                                        OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                                        OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                                        OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                                        break;
                                                    }
                                            }
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                        }
                                        OrgList += "</tr>";
                                    }
                                    break;
                                }

                            // Format 5 reloads antibiotics with flag 'N' and draws one table
                            // grouped by organism, one antibiotic per row. Each row shows a
                            // result, the optional zone columns and three reference range cells.
                            // The header is placed in a thead.
                            case "5":
                                {
                                    dtAntibiotics = new Cylaza.Sysatro.CAS.Domain.LabResultBLL().GetAntiBioticsPrintModified(dttest.Rows[0]["MRC_SLNO"], 'N');
                                    OrgList = "<p id='pAntibioticHead'><div align='center'>";
                                    OrgList += "<b><i><u>ANTIBIOTIC SENSITIVITY</u></i></b></div></p>";
                                    OrgList += "<p id='pAntibioticData'><div align='left'>";
                                    OrgList += "<table width='100%'  cellpadding='2' cellspacing='0' style='repeat-header:yes;'>";
                                    OrgList += "<thead>";
                                    OrgList += "<tr>";
                                    OrgList += "<td style='border:1px solid #000;border-right:none;' rowspan='2'><b>Antibiotic</b></td>";
                                    OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;' rowspan='2' ><b>Result</b></td>";
                                    // With zone columns, a row holds Antibiotic, Result, Zone,
                                    // Min. Zone and three range cells, 7 in all, which is why each
                                    // organism heading spans 7. Without the zone columns the
                                    // heading spans 5.
                                    if (Conversion.Val(strAntiTypeFormat) == 0d)
                                    {
                                        OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;border-left:1px solid #000;text-align:center;' rowspan='2' ><b>Zone of <br/> Inhibition</b></td>";
                                        OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;border-left:1px solid #000;text-align:center;' rowspan='2' ><b>Min. Zone</b></td>";
                                    }
                                    OrgList += "<td style='border-top:1px solid #000;border-left:1px solid #000;border-right:1px solid #000;' colspan='3' align='center'><b>Reference Range</b></td>";
                                    OrgList += "</tr>";
                                    OrgList += " <tr>";
                                    OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;border-left:1px solid #000;text-align:center;' rowspan='1'><b>Sensitive</b></td>";
                                    OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;border-left:1px solid #000;text-align:center;' rowspan='1'><b>Intermediate</b></td>";
                                    OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;border-left:1px solid #000;border-right:1px solid #000;text-align:center;' rowspan='1'><b>Resistant</b></td>";
                                    OrgList += "</tr>";
                                    OrgList += "</thead>";
                                    OrgList += "<tbody>";
                                    OrgList += "[MicrobiologyResult]";
                                    OrgList += "</tbody>";
                                    OrgList += " </table>";
                                    OrgList += "</div></p>";
                                    _FileData = _FileData.Replace("[AntibioticSensitivity]", OrgList.ToString());
                                    OrgList = "";
                                    DataTable dtMicO;
                                    // Distinct (ORC_DESC, OR_CODE) pairs give one heading row per
                                    // organism. The antibiotic rows for each heading come from a
                                    // filter on OR_CODE, so an antibiotic row with a code missing
                                    // from these pairs is never printed.
                                    dtMicO = new DataView(dtAntibiotics).ToTable(true, "ORC_DESC", "OR_CODE");
                                    DataRow[] drPrntMic;
                                    drPrntMic = dtMicO.Select();
                                    foreach (DataRow dr in drPrntMic)
                                    {
                                        OrgList += "<tr>";
                                        if (Conversion.Val(strAntiTypeFormat) == 0d)
                                            OrgList = Convert.ToString(OrgList + "<td nowrap style='border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;' colspan='7'><b>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dr["ORC_DESC"])) + "</b></td>");
                                        else
                                            OrgList = Convert.ToString(OrgList + "<td nowrap style='border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;' colspan='5'><b>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dr["ORC_DESC"])) + "</b></td>");
                                        OrgList += "</tr>";
                                        DataRow[] drmr;
                                        // Single quotes in the code are doubled, as the DataTable
                                        // filter syntax needs inside a quoted literal: a code O'X
                                        // is searched as 'O''X'. The same doubling is used in
                                        // every later Select.
                                        drmr = dtAntibiotics.Select("[OR_CODE] = '" + dr["OR_CODE"].ToString().Replace("'", "''") + "'");
                                        foreach (DataRow dr1 in drmr)
                                        {
                                            OrgList += "<tr>";
                                            OrgList = Convert.ToString(OrgList + "<td nowrap style='border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dr1["ANC_DESC"])) + "</td>");
                                            OrgList += "<td style='border-bottom:1px solid #000;white-space: nowrap;'><b>";
                                            string _antibioticSen;
                                            // Reads only MRC_SEN1 and MRC_MIC1. After trimming and
                                            // upper-casing, S, MS and R become words, with the
                                            // escaped MIC in brackets when present: "s " with MIC
                                            // 2 gives SENSITIVE(2). Any other code, or a DB null,
                                            // leaves the bold result cell empty.
                                            _antibioticSen = dr1["MRC_SEN1"].ToString().Trim().ToUpper();
                                            switch (_antibioticSen)
                                            {
                                                case "S":
                                                    {
                                                        OrgList = Convert.ToString(OrgList + "SENSITIVE" + (!Information.IsDBNull(dr1["MRC_MIC1"]) ? "(" + dr1["MRC_MIC1"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + ")" : ""));
                                                        break;
                                                    }

                                                case "MS":
                                                    {
                                                        OrgList = Convert.ToString(OrgList + "INTERMEDIATE" + (!Information.IsDBNull(dr1["MRC_MIC1"]) ? "(" + dr1["MRC_MIC1"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + ")" : ""));
                                                        break;
                                                    }

                                                case "R":
                                                    {
                                                        OrgList = Convert.ToString(OrgList + "RESISTANT" + (!Information.IsDBNull(dr1["MRC_MIC1"]) ? "(" + dr1["MRC_MIC1"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + ")" : ""));
                                                        break;
                                                    }

                                            }

                                            OrgList += "</b></td>";
                                            if (Conversion.Val(strAntiTypeFormat) == 0d)
                                            {
                                                // Zone, minimum and range values escape < and > as
                                                // numeric entities. DB nulls print as empty cells,
                                                // so each row keeps its full cell count.
                                                OrgList = OrgList + "<td nowrap style='border-left:1px solid #000;border-bottom:1px solid #000;white-space: nowrap;text-align:center;'>" + (!Information.IsDBNull(dr1["MRN_ZONE1"]) ? dr1["MRN_ZONE1"].ToString().Replace("<", "&#60;").Replace(">", "&#62;") : "") + "</td>";
                                                OrgList = OrgList + "<td nowrap style='border-left:1px solid #000;border-bottom:1px solid #000;white-space: nowrap;text-align:center;'>" + (!Information.IsDBNull(dr1["ANC_MINIMUM"]) ? dr1["ANC_MINIMUM"].ToString().Replace("<", "&#60;").Replace(">", "&#62;") : "") + "</td>";
                                            }
                                            OrgList = OrgList + "<td nowrap style='border-left:1px solid #000;border-bottom:1px solid #000;white-space: nowrap;text-align:center;'>" + (!Information.IsDBNull(dr1["AOC_SENSRANGE"]) ? dr1["AOC_SENSRANGE"].ToString().Replace("<", "&#60;").Replace(">", "&#62;") : "") + "</td>";
                                            OrgList = OrgList + "<td nowrap style='border-left:1px solid #000;border-bottom:1px solid #000;white-space: nowrap;text-align:center;'>" + (!Information.IsDBNull(dr1["AOC_MODERANGE"]) ? dr1["AOC_MODERANGE"].ToString().Replace("<", "&#60;").Replace(">", "&#62;") : "") + "</td>";
                                            OrgList = OrgList + "<td nowrap style='border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid #000; white-space: nowrap;text-align:center;'>" + (!Information.IsDBNull(dr1["AOC_RESIRANGE"]) ? dr1["AOC_RESIRANGE"].ToString().Replace("<", "&#60;").Replace(">", "&#62;") : "") + "</td>";
                                            OrgList += "</tr>";
                                        }
                                    }
                                    break;
                                }

                            // Format 6 uses format 2's two-per-row grid but puts the MIC before
                            // the result for each organism. The third header row holds blank cells
                            // that only set column widths, with classes such as clsAnti and tdmic
                            // for the template's styles.
                            case "6":
                                {
                                    OrgList = "<div align='center'>";
                                    OrgList += "<b><i><u>ANTIBIOTIC SENSITIVITY</u></i></b></div><br />";
                                    OrgList += "<div align='left'>";
                                    OrgList += "<table width='100%'  cellpadding='2' cellspacing='0' id='tblMicroAntibiotic'>";
                                    OrgList += "<tr>";
                                    OrgList += "<td style='border:1px solid #000;width:35%;white-space:nowap;' rowspan='3'  class='clsAnti'><b>Antibiotic</b></td>";
                                    OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='8'><b>MIC and Result</b></td>";
                                    OrgList += "<td style='border:1px solid #000;width:35%;white-space:nowap;' rowspan='3'  class='clsAnti'><b>Antibiotic</b></td>";
                                    OrgList += "<td style='border-top:1px solid #000;border-bottom:1px solid #000;border-right:1px solid #000;text-align:center;' colspan='8' ><b>MIC and Result</b></td>";
                                    OrgList += "</tr>";
                                    OrgList += " <tr>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='2'>1</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='2'>2</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='2'>3</td>";
                                    OrgList += "<td style='border-bottom:1px solid #000;text-align:center;' colspan='2'>4</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='2'>1</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='2'>2</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='2'>3</td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;text-align:center;' colspan='2'>4</td>";
                                    OrgList += " </tr>";
                                    OrgList += " <tr>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;width:10%;' class='tdmic' ></td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;white-space:nowrap;width:4%;'></td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;width:10%;'></td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;white-space:nowrap;width:4%;'></td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;width:10%;'></td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;white-space:nowrap;width:4%;'></td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;width:10%;'></td>";
                                    OrgList += "<td style='border-bottom:1px solid #000;white-space:nowrap;width:4%;'></td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;width:10%;'></td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;white-space:nowrap;width:4%;'></td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;width:10%;'></td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;white-space:nowrap;width:4%;'></td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;width:10%;'></td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;white-space:nowrap;width:4%;'></td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;width:10%;'></td>";
                                    OrgList += "<td style='border-right:1px solid #000;border-bottom:1px solid #000;white-space:nowrap;width:4%;'></td>";
                                    OrgList += " </tr>";
                                    OrgList += "<tbody>";
                                    OrgList += "[MicrobiologyResult]";
                                    OrgList += "</tbody>";
                                    OrgList += " </table>";
                                    OrgList += "</div>";
                                    _FileData = _FileData.Replace("[AntibioticSensitivity]", OrgList.ToString());
                                    OrgList = "";
                                    for (int i = 0; i <= dtAntibiotics.Rows.Count - 1; i += 2)
                                    {
                                        OrgList += "<tr>";
                                        OrgList = Convert.ToString(OrgList + "<td nowrap style='border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'  class='clsAntiDesc'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i]["ANC_DESC"])) + "</td>");
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_MIC1"]) ? "" : dtAntibiotics.Rows[i]["MRC_MIC1"].ToString().Replace(">", "&#62;").Replace("<", "&#60;").Replace("*", "<sup>*</sup>")) + "</td>";
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_SEN1"]) ? "" : dtAntibiotics.Rows[i]["MRC_SEN1"].ToString().Replace("MS", "I")) + "</td>";
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_MIC2"]) ? "" : dtAntibiotics.Rows[i]["MRC_MIC2"].ToString().Replace(">", "&#62;").Replace("<", "&#60;").Replace("*", "<sup>*</sup>")) + "</td>";
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_SEN2"]) ? "" : dtAntibiotics.Rows[i]["MRC_SEN2"].ToString().Replace("MS", "I")) + "</td>";
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_MIC3"]) ? "" : dtAntibiotics.Rows[i]["MRC_MIC3"].ToString().Replace(">", "&#62;").Replace("<", "&#60;").Replace("*", "<sup>*</sup>")) + "</td>";
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_SEN3"]) ? "" : dtAntibiotics.Rows[i]["MRC_SEN3"].ToString().Replace("MS", "I")) + "</td>";
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_MIC4"]) ? "" : dtAntibiotics.Rows[i]["MRC_MIC4"].ToString().Replace(">", "&#62;").Replace("<", "&#60;").Replace("*", "<sup>*</sup>")) + "</td>";
                                        OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i]["MRC_SEN4"]) ? "" : dtAntibiotics.Rows[i]["MRC_SEN4"].ToString().Replace("MS", "I")) + "</td>";
                                        if ((i + 1) < dtAntibiotics.Rows.Count)
                                        {
                                            OrgList = Convert.ToString(OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;' class='clsAntiDesc'>" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dtAntibiotics.Rows[i + 1]["ANC_DESC"])) + "</td>");
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_MIC1"]) ? "" : dtAntibiotics.Rows[i + 1]["MRC_MIC1"].ToString().Replace(">", "&#62;").Replace("<", "&#60;").Replace("*", "<sup>*</sup>")) + "</td>";
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_SEN1"]) ? "" : dtAntibiotics.Rows[i + 1]["MRC_SEN1"].ToString().Replace("MS", "I")) + "</td>";
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_MIC2"]) ? "" : dtAntibiotics.Rows[i + 1]["MRC_MIC2"].ToString().Replace(">", "&#62;").Replace("<", "&#60;").Replace("*", "<sup>*</sup>")) + "</td>";
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_SEN2"]) ? "" : dtAntibiotics.Rows[i + 1]["MRC_SEN2"].ToString().Replace("MS", "I")) + "</td>";
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_MIC3"]) ? "" : dtAntibiotics.Rows[i + 1]["MRC_MIC3"].ToString().Replace(">", "&#62;").Replace("<", "&#60;").Replace("*", "<sup>*</sup>")) + "</td>";
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_SEN3"]) ? "" : dtAntibiotics.Rows[i + 1]["MRC_SEN3"].ToString().Replace("MS", "I")) + "</td>";
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_MIC4"]) ? "" : dtAntibiotics.Rows[i + 1]["MRC_MIC4"].ToString().Replace(">", "&#62;").Replace("<", "&#60;").Replace("*", "<sup>*</sup>")) + "</td>";
                                            OrgList = OrgList + "<td style='border-bottom:1px solid #000;border-right:1px solid #000;    white-space: nowrap;'>" + (Information.IsDBNull(dtAntibiotics.Rows[i + 1]["MRC_SEN4"]) ? "" : dtAntibiotics.Rows[i + 1]["MRC_SEN4"].ToString().Replace("MS", "I")) + "</td>";
                                        }
                                        else
                                        {
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid #000;'>&nbsp;</td>";
                                        }
                                        OrgList += "</tr>";
                                    }
                                    break;
                                }

                            // Format 7 builds a free layout. An optional stain box from the master
                            // object comes first, then one bordered block per organism with its
                            // growth, remarks, antibiotic interpretations and resistance markers.
                            // All of it sits in one-cell rows of a plain table.
                            case "7":
                                {
                                    DataTable dtUserMenu;
                                    dtUserMenu = new DataTable();
                                    Cylaza.Sysatro.CAS.Domain.MenuBLL _menuBLL;
                                    _menuBLL = new Cylaza.Sysatro.CAS.Domain.MenuBLL();
                                    dtUserMenu = new DataTable();
                                    // Menu rights for the session user under LR are read through
                                    // HttpContext. No rows at all means no rights, and the print
                                    // then fails with an exception that the catch below logs and
                                    // rethrows.
                                    dtUserMenu = _menuBLL.GetUserMenuData(Convert.ToString(System.Web.HttpContext.Current.Session["HoCode"]), Convert.ToString(System.Web.HttpContext.Current.Session["UserCode"]), Convert.ToString(System.Web.HttpContext.Current.Session["UserName"]), "LR", "S", "");
                                    if (dtUserMenu.Rows.Count <= 0)
                                    {
                                        throw new Exception("Unable to access rights");
                                    }
                                    // Holding the ALLOW_TO_VIEW_HIDDEN_ANTIBIOTICS menu entry
                                    // switches the flag passed to the fetch from 'N' to 'Y'; this
                                    // is the only difference between the two calls.
                                    if (dtUserMenu.Select("CMENU_UNIQUEID='ALLOW_TO_VIEW_HIDDEN_ANTIBIOTICS'").Count() > 0)
                                    {
                                        dtAntibiotics = new Cylaza.Sysatro.CAS.Domain.LabResultBLL().GetAntiBioticsPrintModified(dttest.Rows[0]["MRC_SLNO"], 'Y');
                                    }
                                    else
                                    {
                                        dtAntibiotics = new Cylaza.Sysatro.CAS.Domain.LabResultBLL().GetAntiBioticsPrintModified(dttest.Rows[0]["MRC_SLNO"], 'N');
                                    }
                                    // OrgList is empty at this point, so += starts the table
                                    // afresh. Unlike other formats, the header has no column
                                    // captions, and the body rows are single cells that wrap whole
                                    // nested tables.
                                    OrgList += "<br /><br /><div align='center'>";
                                    OrgList += "<table width='100%' align='center'  cellpadding='2' cellspacing='0'>";
                                    OrgList += "<tbody>";
                                    OrgList += "[MicrobiologyResult]";
                                    OrgList += "</tbody>";
                                    OrgList += " </table>";
                                    OrgList += "</div>";
                                    _FileData = _FileData.Replace("[AntibioticSensitivity]", OrgList.ToString());
                                    OrgList = "";
                                    if (_MicrobiologyResultMasterType7 != null)
                                    {
                                        Cylaza.Sysatro.CAS.Core.MicrobiologyResultMaster o;
                                        o = _MicrobiologyResultMasterType7;
                                        // The stain box is drawn only if at least one of the eight
                                        // descriptions has text. VB CompareString treats null and
                                        // "" alike, so a null description counts as empty and is
                                        // not dereferenced on the empty side.
                                        if (!(Operators.CompareString(o.FlouresantStainDesc, "", false) == 0) | !(Operators.CompareString(o.SpecialStainDesc, "", false) == 0) | !(Operators.CompareString(o.MicroscopyDesc, "", false) == 0) | !(Operators.CompareString(o.PusCellsDesc, "", false) == 0) | !(Operators.CompareString(o.EpithelialCellsDesc, "", false) == 0) | !(Operators.CompareString(o.GramStainDesc, "", false) == 0) | !(Operators.CompareString(o.ZiehlNeelsenDesc, "", false) == 0) | !(Operators.CompareString(o.GradingDesc, "", false) == 0))
                                        {
                                            OrgList += "<tr>";
                                            OrgList += "<td>";
                                            OrgList += "<table width='100%' style='border:1px solid #000;margin-top:5px;'>";
                                            // Fields are shown in pairs, a label and a value for
                                            // each. If only one field of a pair has text, it is
                                            // written first and two empty cells follow, so every
                                            // row has four cells. For example, Special Stain alone
                                            // still lands in the left pair.
                                            if (!(Operators.CompareString(o.FlouresantStainDesc, "", false) == 0) | !(Operators.CompareString(o.SpecialStainDesc, "", false) == 0))
                                            {
                                                OrgList += "<tr>";
                                                if (Operators.CompareString(o.FlouresantStainDesc, "", false) != 0)
                                                {
                                                    OrgList += "<td >Flouresant Stain:</td>";
                                                    OrgList = OrgList + "<td >" + o.FlouresantStainDesc.Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                }
                                                if (Operators.CompareString(o.SpecialStainDesc, "", false) != 0)
                                                {
                                                    OrgList += "<td>Special Stain:</td>";
                                                    OrgList = OrgList + "<td >" + o.SpecialStainDesc.Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                }
                                                else
                                                {
                                                    OrgList += "<td></td><td></td>";
                                                }
                                                if (Operators.CompareString(o.FlouresantStainDesc, "", false) == 0)
                                                {
                                                    OrgList += "<td></td><td></td>";
                                                }
                                                OrgList += "</tr>";
                                            }
                                            // Microscopy and Pus Cells share a row under the same
                                            // pairing rule, and so do the two pairs that follow.
                                            if (!(Operators.CompareString(o.MicroscopyDesc, "", false) == 0) | !(Operators.CompareString(o.PusCellsDesc, "", false) == 0))
                                            {
                                                OrgList += "<tr>";
                                                if (Operators.CompareString(o.MicroscopyDesc, "", false) != 0)
                                                {
                                                    OrgList += "<td>Microscopy:</td>";
                                                    OrgList = OrgList + "<td >" + o.MicroscopyDesc.Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                }
                                                if (Operators.CompareString(o.PusCellsDesc, "", false) != 0)
                                                {
                                                    OrgList += "<td>Pus Cells:</td>";
                                                    OrgList = OrgList + "<td >" + o.PusCellsDesc.ToString().Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                }
                                                else
                                                {
                                                    OrgList += "<td></td><td></td>";
                                                }
                                                if (Operators.CompareString(o.MicroscopyDesc, "", false) == 0)
                                                {
                                                    OrgList += "<td></td><td></td>";
                                                }
                                                OrgList += "</tr>";
                                            }
                                            if (!(Operators.CompareString(o.EpithelialCellsDesc, "", false) == 0) | !(Operators.CompareString(o.GramStainDesc, "", false) == 0))
                                            {
                                                OrgList += "<tr>";
                                                if (Operators.CompareString(o.EpithelialCellsDesc, "", false) != 0)
                                                {
                                                    OrgList += "<td>Epithelial Cells:</td>";
                                                    OrgList = OrgList + "<td>" + o.EpithelialCellsDesc.ToString().Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                }
                                                if (Operators.CompareString(o.GramStainDesc, "", false) != 0)
                                                {
                                                    OrgList += "<td>Gram Stain:</td>";
                                                    OrgList = OrgList + "<td>" + o.GramStainDesc.ToString().Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                }
                                                else
                                                {
                                                    OrgList += "<td></td><td></td>";
                                                }
                                                if (Operators.CompareString(o.EpithelialCellsDesc, "", false) == 0)
                                                {
                                                    OrgList += "<td></td><td></td>";
                                                }
                                                OrgList += "</tr>";
                                            }
                                            if (!(Operators.CompareString(o.ZiehlNeelsenDesc, "", false) == 0) | !(Operators.CompareString(o.GradingDesc, "", false) == 0))
                                            {
                                                OrgList += "<tr>";
                                                if (Operators.CompareString(o.ZiehlNeelsenDesc, "", false) != 0)
                                                {
                                                    OrgList += "<td>Ziehl Neelsen:</td>";
                                                    OrgList = OrgList + "<td >" + o.ZiehlNeelsenDesc.Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                }
                                                if (Operators.CompareString(o.GradingDesc, "", false) != 0)
                                                {
                                                    OrgList += "<td>Grading:</td>";
                                                    OrgList = OrgList + "<td >" + o.GradingDesc.ToString().Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                }
                                                else
                                                {
                                                    OrgList += "<td></td><td></td>";
                                                }
                                                if (Operators.CompareString(o.ZiehlNeelsenDesc, "", false) == 0)
                                                {
                                                    OrgList += "<td></td><td></td>";
                                                }
                                                OrgList += "</tr>";
                                            }
                                            OrgList += "</table>";
                                            OrgList += "</td>";
                                            OrgList += "</tr>";
                                        }
                                        // The local reference is dropped after the box. The master
                                        // object itself is still read later, for the per-organism
                                        // markers.
                                        o = null;
                                    }

                                    // Distinct (ORC_DESC, ORGCODE, GROWTH, GROWTH_REMARKS) rows
                                    // decide the organism blocks. An organism listed twice with
                                    // different growth text therefore yields two blocks, each
                                    // repeating its antibiotics.
                                    DataView _dvOrgList = new DataView(dtorganism);
                                    DataTable dt_org = _dvOrgList.ToTable(true, "ORC_DESC", "ORGCODE", "GROWTH", "GROWTH_REMARKS");
                                    if (dt_org.Rows.Count > 0)
                                    {
                                        OrgList += "<tr>";
                                        OrgList += "<td>";
                                        int intorg;
                                        intorg = 1;
                                        for (int i = 0; i <= (dt_org.Rows.Count - 1); i++)
                                        {
                                            string strOrg;
                                            strOrg = dt_org.Rows[i]["ORGCODE"].ToString().Replace("'", "''");
                                            // A block is drawn only for an organism that has a
                                            // code and at least one antibiotic row. intorg counts
                                            // drawn blocks only, so if the first organism has no
                                            // antibiotics, the second one prints as 1.Organism.
                                            if ((dtAntibiotics.Select("[OR_CODE] = '" + strOrg + "'").Length > 0) && !Information.IsDBNull(dt_org.Rows[i]["ORGCODE"]))
                                            {
                                                OrgList += "<table width='100%' style='border:1px solid #000;margin-top:5px;'>";
                                                OrgList += "<tr>";
                                                OrgList = Convert.ToString(Convert.ToString(Convert.ToString(OrgList + "<td style='width:40%;white-space:nowrap;'  ><b>" + Convert.ToString(intorg) + ".Organism:") + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dt_org.Rows[i]["ORC_DESC"]))) + "</b></td>");
                                                string _growth;
                                                // Growth is --- for NGRO, a space for a null value,
                                                // and otherwise the text with < and > escaped but no
                                                // superscript conversion.
                                                _growth = Convert.ToString(Information.IsDBNull(dt_org.Rows[i]["ORGCODE"]) ? " " : dt_org.Rows[i]["ORGCODE"]) == "NGRO" ? "<span class='nodata'>---</span>" : Information.IsDBNull(dt_org.Rows[i]["GROWTH"]) ? " " : dt_org.Rows[i]["GROWTH"].ToString().Replace("<", "&lt;").Replace(">", "&gt;");
                                                // With the HideGrowthRemarks marker, the caption
                                                // reads Growth/Colony/ml and the remarks cell stays
                                                // empty. Without it, the caption reads Growth and a
                                                // Remarks cell follows.
                                                if (_HideGrowthRemarks)
                                                {
                                                    OrgList = OrgList + "<td nowrap style='width:30%'><b>Growth/Colony/ml: " + _growth + "</b></td>";
                                                }
                                                else
                                                {
                                                    OrgList = OrgList + "<td nowrap style='width:30%'><b>Growth:" + _growth + "</b></td>";
                                                }

                                                string _growthRemarks;
                                                _growthRemarks = "";
                                                if (Information.IsDBNull(dt_org.Rows[i]["GROWTH_REMARKS"]))
                                                {
                                                    _growthRemarks = "";
                                                }
                                                else
                                                {
                                                    string _tgrowth;
                                                    _tgrowth = dt_org.Rows[i]["GROWTH_REMARKS"].ToString().Replace("<", "&lt;").Replace(">", "&gt;");
                                                    string _growth1;
                                                    _growth1 = "";
                                                    // Strings.Replace with start 1 and count -1 replaces
                                                    // every match. CRLF goes first, so a Windows line
                                                    // end gives one <br/>, then lone LF. A lone CR is
                                                    // left as it is.
                                                    _growth1 = Strings.Replace(_tgrowth, "\r\n", "<br/>", 1, -1, CompareMethod.Binary);
                                                    _growth1 = Strings.Replace(_growth1, "\n", "<br/>", 1, -1, CompareMethod.Binary);
                                                    _growthRemarks += _growth1;
                                                }
                                                if (_HideGrowthRemarks)
                                                {
                                                    OrgList = OrgList + "<td style='width:30%' ></td>";
                                                }
                                                else
                                                {
                                                    OrgList = Convert.ToString(Convert.ToString(Convert.ToString(OrgList + "<td style='width:30%' ><b>Remarks:") + _growthRemarks) + "</b></td>");
                                                }
                                                OrgList += "</tr>";
                                                // An empty bordered row draws a rule across the
                                                // block's three columns between the organism line
                                                // and its antibiotic table.
                                                OrgList += "<tr><td style='border-bottom:1px solid #000' colspan='3'><b></b></td></tr>";
                                                OrgList += "<tr>";
                                                OrgList += "<td colspan='3' >";
                                                OrgList += "<table width='100%'>";
                                                OrgList += "<tr>";
                                                OrgList += "<td  colspan='2' style='width:40%;white-space:nowrap;' ><b>Antibiotic</b></td>";
                                                OrgList += "<td style='width:30%'><b>Interpretation</b></td>";
                                                // The MIC and Zone of Inhibition header cells appear
                                                // only if some antibiotic of this organism has that
                                                // value. Each row below still writes a single value
                                                // cell.
                                                if (dtAntibiotics.Select("[OR_CODE] = '" + strOrg + "' and [MRC_MIC1] IS NOT NULL").Length > 0)
                                                {
                                                    OrgList += "<td style='width:30%' ><b>MIC</b></td>";
                                                }
                                                if (dtAntibiotics.Select("[OR_CODE] = '" + strOrg + "' and [MRN_ZONE1] IS NOT NULL").Length > 0)
                                                {
                                                    OrgList += "<td style='width:30%' ><b>Zone of Inhibition</b></td>";
                                                }
                                                OrgList += "</tr>";

                                                DataRow[] drAnt;
                                                drAnt = dtAntibiotics.Select("[OR_CODE] = '" + strOrg + "'");
                                                for (int j = 0; j <= (drAnt.Length - 1); j++)
                                                {
                                                    DataRow dr;
                                                    dr = drAnt[j];
                                                    OrgList += "<tr>";
                                                    OrgList = Convert.ToString(OrgList + "<td  colspan='2' style='width:40%;white-space:nowrap;' >" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(dr["ANC_DESC"])) + "</td>");
                                                    OrgList += "<td  style='width:30%' >";
                                                    string _antibioticSen;
                                                    // The interpretation words match format 5, plus DD
                                                    // for SUSCEPTIBLE DOSE DEPENDENT. Other codes leave
                                                    // the cell empty, and the MIC is not appended to the
                                                    // word here.
                                                    _antibioticSen = dr["MRC_SEN1"].ToString().Trim().ToUpper();
                                                    switch (_antibioticSen)
                                                    {
                                                        case "S":
                                                            {
                                                                OrgList += "SENSITIVE";
                                                                break;
                                                            }

                                                        case "MS":
                                                            {
                                                                OrgList += "INTERMEDIATE";
                                                                break;
                                                            }

                                                        case "R":
                                                            {
                                                                OrgList += "RESISTANT";
                                                                break;
                                                            }

                                                        case "DD":
                                                            {
                                                                OrgList += "SUSCEPTIBLE DOSE DEPENDENT";
                                                                break;
                                                            }

                                                        default:
                                                            {
                                                                break;
                                                            }
                                                    }
                                                    OrgList += "</td>";
                                                    string strMIC;
                                                    strMIC = "";
                                                    string unit;
                                                    unit = "";
                                                    // One value cell per row: the MIC with µg/ml when
                                                    // present, else the zone with mm, else just a
                                                    // non-breaking space. For example, a null MIC with
                                                    // zone 18 prints "18&nbsp;mm".
                                                    if (!Information.IsDBNull(dr["MRC_MIC1"]))
                                                    {
                                                        strMIC = dr["MRC_MIC1"].ToString().Replace(">", "&gt;").Replace("<", "&lt;");
                                                        unit = "µg/ml";
                                                    }
                                                    else if (!Information.IsDBNull(dr["MRN_ZONE1"]))
                                                    {
                                                        strMIC = dr["MRN_ZONE1"].ToString().Replace(">", "&gt;").Replace("<", "&lt;");
                                                        unit = "mm";
                                                    }
                                                    OrgList = OrgList + "<td style='width:30%' >" + strMIC + "&nbsp;" + unit + "</td>";
                                                    OrgList += "</tr>";
                                                }
                                                // Markers per organism come from the master object's
                                                // MicroAgentList. An agent matches when its Organism
                                                // equals this block's ORGCODE under binary
                                                // comparison, and each matching agent adds its own
                                                // rows.
                                                if (_MicrobiologyResultMasterType7 != null && _MicrobiologyResultMasterType7.MicroAgentList != null && _MicrobiologyResultMasterType7 != null && _MicrobiologyResultMasterType7.MicroAgentList.Count > 0)
                                                {
                                                    Cylaza.Sysatro.CAS.Core.MicroAgentDetails mr;
                                                    mr = new Cylaza.Sysatro.CAS.Core.MicroAgentDetails();
                                                    foreach (Cylaza.Sysatro.CAS.Core.MicroAgentDetails Microagent in _MicrobiologyResultMasterType7.MicroAgentList)
                                                    {
                                                        if (Microsoft.VisualBasic.CompilerServices.Operators.ConditionalCompareObjectEqual(Microagent.Organism, dt_org.Rows[i]["ORGCODE"], false))
                                                        {
                                                            mr = Microagent;
                                                            // An empty row separates the antibiotic rows from
                                                            // the marker rows. Marker rows follow the same
                                                            // two-pairs-per-row rule as the stain box, so each
                                                            // has four cells.
                                                            OrgList += "<tr><td colspan='4'><b></b></td></tr>";
                                                            if (!(Operators.CompareString(mr.BetaLactamaseDesc, "", false) == 0) | !(Operators.CompareString(mr.ESBLDesc, "", false) == 0))
                                                            {
                                                                OrgList += "<tr>";
                                                                if (Operators.CompareString(mr.BetaLactamaseDesc, "", false) != 0)
                                                                {
                                                                    OrgList += "<td>Beta-Lactamase:</td>";
                                                                    OrgList = OrgList + "<td >" + mr.BetaLactamaseDesc.Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                                }
                                                                if (Operators.CompareString(mr.ESBLDesc, "", false) != 0)
                                                                {
                                                                    OrgList += "<td>ESBL:</td>";
                                                                    OrgList = OrgList + "<td >" + mr.ESBLDesc.ToString().Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                                }
                                                                else
                                                                {
                                                                    OrgList += "<td></td><td></td>";
                                                                }
                                                                if (Operators.CompareString(mr.BetaLactamaseDesc, "", false) == 0)
                                                                {
                                                                    OrgList += "<td></td><td></td>";
                                                                }
                                                                OrgList += "</tr>";
                                                            }
                                                            if (!(Operators.CompareString(mr.ProbableContaminantDesc, "", false) == 0) | !(Operators.CompareString(mr.VREDesc, "", false) == 0))
                                                            {
                                                                OrgList += "<tr>";
                                                                if (Operators.CompareString(mr.ProbableContaminantDesc, "", false) != 0)
                                                                {
                                                                    OrgList += "<td>Probable Contaminant:</td>";
                                                                    OrgList = OrgList + "<td >" + mr.ProbableContaminantDesc.Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                                }
                                                                if (Operators.CompareString(mr.VREDesc, "", false) != 0)
                                                                {
                                                                    OrgList += "<td>VRE:</td>";
                                                                    OrgList = OrgList + "<td >" + mr.VREDesc.ToString().Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                                }
                                                                else
                                                                {
                                                                    OrgList += "<td></td><td></td>";
                                                                }
                                                                if (Operators.CompareString(mr.ProbableContaminantDesc, "", false) == 0)
                                                                {
                                                                    OrgList += "<td></td><td></td>";
                                                                }
                                                                OrgList += "</tr>";
                                                            }
                                                            if (!(Operators.CompareString(mr.CarbapenemaseDesc, "", false) == 0) | !(Operators.CompareString(mr.AMPCDesc, "", false) == 0))
                                                            {
                                                                OrgList += "<tr>";
                                                                if (Operators.CompareString(mr.CarbapenemaseDesc, "", false) != 0)
                                                                {
                                                                    OrgList += "<td>carbapenemase:</td>";
                                                                    OrgList = OrgList + "<td >" + mr.CarbapenemaseDesc.Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                                }
                                                                if (Operators.CompareString(mr.AMPCDesc, "", false) != 0)
                                                                {
                                                                    OrgList += "<td>AMP C:</td>";
                                                                    OrgList = OrgList + "<td >" + mr.AMPCDesc.ToString().Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                                }
                                                                else
                                                                {
                                                                    OrgList += "<td></td><td></td>";
                                                                }
                                                                if (Operators.CompareString(mr.CarbapenemaseDesc, "", false) == 0)
                                                                {
                                                                    OrgList += "<td></td><td></td>";
                                                                }
                                                                OrgList += "</tr>";
                                                            }
                                                            if (!(Operators.CompareString(mr.MethicillinResistanceDesc, "", false) == 0) | !(Operators.CompareString(mr.MetallobetalactamaseDesc, "", false) == 0))
                                                            {
                                                                OrgList += "<tr>";
                                                                if (Operators.CompareString(mr.MethicillinResistanceDesc, "", false) != 0)
                                                                {
                                                                    OrgList += "<td>Methicillin Resistance:</td>";
                                                                    OrgList = OrgList + "<td >" + mr.MethicillinResistanceDesc.Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                                }
                                                                if (Operators.CompareString(mr.MetallobetalactamaseDesc, "", false) != 0)
                                                                {
                                                                    OrgList += "<td>Metallobetalactamase:</td>";
                                                                    OrgList = OrgList + "<td >" + mr.MetallobetalactamaseDesc.ToString().Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                                }
                                                                else
                                                                {
                                                                    OrgList += "<td></td><td></td>";
                                                                }
                                                                if (Operators.CompareString(mr.MethicillinResistanceDesc, "", false) == 0)
                                                                {
                                                                    OrgList += "<td></td><td></td>";
                                                                }
                                                                OrgList += "</tr>";
                                                            }
                                                            // Inducible Clindamycin Resistance takes a row of
                                                            // its own when it has text, with its value spanning
                                                            // three cells to fill the four-cell width.
                                                            if (Operators.CompareString(mr.InducibleClindamycinResistanceDesc, "", false) != 0)
                                                            {
                                                                OrgList += "<tr>";
                                                                OrgList += "<td>Inducible Clindamycin Resistance:</td>";
                                                                OrgList = OrgList + "<td colspan='3'>" + mr.InducibleClindamycinResistanceDesc.Replace(">", "&gt;").Replace("<", "&lt;") + "</td>";
                                                                OrgList += "</tr>";
                                                            }
                                                            mr = null;
                                                        }
                                                    }
                                                }
                                                // Closes the inner antibiotic table with its cell
                                                // and row, then the organism's bordered table, and
                                                // moves the number on for the next drawn block.
                                                OrgList += "</table>";
                                                OrgList += "</td>";
                                                OrgList += "</tr>";
                                                OrgList += "</table>";
                                                intorg = intorg + 1;
                                            }
                                        }
                                        // The outer cell and row are closed only when dt_org had
                                        // rows. With none, no organism content is added after the
                                        // stain box.
                                        OrgList += "</td></tr>";
                                    }
                                    break;
                                }

                            // Format 8 puts one antibiotic in each row, with MIC, interpretation
                            // and zone under each organism and a Min. Zone column last. The
                            // organism count is the number of organism rows with a description, so
                            // two such rows give 1 + 6 + 1 = 8 cells per row.
                            case "8":
                                {
                                    int noOfOrganism;
                                    noOfOrganism = 0;
                                    OrgList += "<div align='left'>";
                                    OrgList += "<table width='100%'  cellpadding='2' cellspacing='0' >";
                                    OrgList += "<tr>";
                                    OrgList += "<td style='border-top:1px solid #000;border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid'  align='center'><b>Antibiotic</b></td>";
                                    int lenOrgganism;
                                    lenOrgganism = dtorganism.Select("[ORC_DESC] IS NOT NULL").Count();
                                    {
                                        int loopTo2 = lenOrgganism - 1;
                                        for (int i = 0; i <= loopTo2; i++)
                                        {
                                            noOfOrganism = noOfOrganism + 1;
                                            OrgList = OrgList + "<td colspan='3' style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b> Organism " + Convert.ToString(noOfOrganism) + "</b></td>";
                                        }
                                    }
                                    OrgList += "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'> <b>Min.Zone </b></td>";
                                    OrgList += "</tr>";
                                    // The second header row starts with a blank cell under
                                    // Antibiotic, then three captions per organism, then a blank
                                    // cell under Min.Zone.
                                    OrgList += "<tr> <td style='border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid' align='center'> </td> ";
                                    {
                                        int loopTo3 = lenOrgganism - 1;
                                        for (int i = 0; i <= loopTo3; i++)
                                        {
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid' align='center'> <b>MIC </b> </td> ";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid' align='center'> <b>Inpt. </b> </td>";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid' align='center'> <b>Zone </b> </td>";
                                        }
                                    }
                                    OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid' align='center'> </td>";
                                    OrgList += "</tr>";
                                    OrgList += "<tbody>";
                                    OrgList += "[MicrobiologyResult]";
                                    OrgList += "</tbody>";
                                    OrgList += " </table>";
                                    OrgList += "</div>";
                                    _FileData = _FileData.Replace("[AntibioticSensitivity]", OrgList.ToString());
                                    OrgList = "";
                                    for (int i = 0; i <= dtAntibiotics.Rows.Count - 1; i++)
                                    {
                                        OrgList += "<tr>";
                                        OrgList = OrgList + "<td style='border-top:1px solid #000;border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid' align='left'>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["ANC_DESC"].ToString()) + "</td>";
                                        // Columns are filled from the numbered MIC, SEN and ZONE
                                        // fields, one triple per organism, followed by the minimum
                                        // zone. All values are HTML-encoded, and DB nulls print
                                        // empty.
                                        switch (lenOrgganism)
                                        {
                                            case 1:
                                                {
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRN_ZONE1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["ANC_MINIMUM"].ToString()) + "</b></td> ";
                                                    break;
                                                }

                                            case 2:
                                                {
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRN_ZONE1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC2"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN2"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRN_ZONE2"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["ANC_MINIMUM"].ToString()) + "</b></td> ";
                                                    break;
                                                }

                                            case 3:
                                                {
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRN_ZONE1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC2"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN2"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRN_ZONE2"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC3"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN3"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRN_ZONE3"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["ANC_MINIMUM"].ToString()) + "</b></td> ";
                                                    break;
                                                }

                                            case 4:
                                                {
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRN_ZONE1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC2"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN2"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRN_ZONE2"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC3"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN3"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRN_ZONE3"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC4"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN4"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRN_ZONE4"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["ANC_MINIMUM"].ToString()) + "</b></td> ";
                                                    break;
                                                }
                                        }
                                        OrgList += "</tr>";
                                    }
                                    break;
                                }

                            // Format 9 is format 8 without the zone and minimum columns. Each
                            // organism takes two cells, so three organisms give 1 + 6 = 7 cells
                            // per antibiotic row.
                            case "9":
                                {
                                    int noOfOrganism;
                                    noOfOrganism = 0;
                                    OrgList += "<div align='left'>";
                                    OrgList += "<table width='100%'  cellpadding='2' cellspacing='0' >";
                                    OrgList += "<tr>";
                                    OrgList += "<td style='border-top:1px solid #000;border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid'  align='center'><b>Antibiotic</b></td>";
                                    int lenOrgganism;
                                    lenOrgganism = dtorganism.Select("[ORC_DESC] IS NOT NULL").Count();
                                    {
                                        int loopTo4 = lenOrgganism - 1;
                                        for (int i = 0; i <= loopTo4; i++)
                                        {
                                            noOfOrganism = noOfOrganism + 1;
                                            OrgList = OrgList + "<td colspan='2' style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b> Organism " + Convert.ToString(noOfOrganism) + "</b></td>";
                                        }
                                    }
                                    OrgList += "</tr>";
                                    OrgList += "<tr> <td style='border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid' align='center'> </td> ";
                                    {
                                        int loopTo5 = lenOrgganism - 1;
                                        for (int i = 0; i <= loopTo5; i++)
                                        {
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid' align='center'> <b>MIC </b> </td> ";
                                            OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid' align='center'> <b>Intp. </b> </td>";
                                        }
                                    }
                                    OrgList += "<td style='border-bottom:1px solid #000;border-right:1px solid' align='center'> </td>";
                                    OrgList += "</tr>";
                                    OrgList += "<tbody>";
                                    OrgList += "[MicrobiologyResult]";
                                    OrgList += "</tbody>";
                                    OrgList += " </table>";
                                    OrgList += "</div>";
                                    _FileData = _FileData.Replace("[AntibioticSensitivity]", OrgList.ToString());
                                    OrgList = "";
                                    for (int i = 0; i <= dtAntibiotics.Rows.Count - 1; i++)
                                    {
                                        OrgList += "<tr>";
                                        OrgList = OrgList + "<td style='border-top:1px solid #000;border-left:1px solid #000;border-bottom:1px solid #000;border-right:1px solid' align='left'>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["ANC_DESC"].ToString()) + "</td>";
                                        // As in format 8, the organism count picks how many MIC
                                        // and SEN pairs are written, in field order 1 to 4, each
                                        // value fully encoded.
                                        switch (lenOrgganism)
                                        {
                                            case 1:
                                                {
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN1"].ToString()) + "</b></td> ";
                                                    break;
                                                }

                                            case 2:
                                                {
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC2"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN2"].ToString()) + "</b></td> ";
                                                    break;
                                                }

                                            case 3:
                                                {
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC2"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN2"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC3"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN3"].ToString()) + "</b></td> ";
                                                    break;
                                                }

                                            case 4:
                                                {
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN1"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC2"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN2"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC3"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN3"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_MIC4"].ToString()) + "</b></td> ";
                                                    OrgList = OrgList + "<td style='border-top:1px solid #000;border-right:1px solid #000;border-bottom:1px solid #000;' align='center'><b>" + System.Web.HttpUtility.HtmlEncode(dtAntibiotics.Rows[i]["MRC_SEN4"].ToString()) + "</b></td> ";
                                                    break;
                                                }
                                        }
                                        OrgList += "</tr>";
                                    }
                                    break;
                                }
                        }

                        // Formats 8 and 9 fill [Sensitivity] with a legend that also names the mm
                        // unit; all other formats fill [SensitivityDetail]. The two clears that
                        // follow then remove whichever token is left, so neither appears as raw
                        // text.
                        if (strMicroType == "8" | strMicroType == "9")
                            _FileData = _FileData.Replace("[Sensitivity]", "<br /><br /><sup>*</sup><i><b>Sensitivity Code :- </b></i><b>R</b>-Resistive,<b>S</b>-Sensitive,<b>I/MS</b>-IntermediateSensitive, Min.Zone in <b>mm</b>");
                        else
                            _FileData = _FileData.Replace("[SensitivityDetail]", "<sup>*</sup><i><b>Sensitivity Code :- </b></i><b>R</b>-Resistant,<b>S</b>-Sensitive,<b>MS</b>-Moderately Sensitive.");
                        _FileData = _FileData.Replace("[Sensitivity]", "");
                        _FileData = _FileData.Replace("[SensitivityDetail]", "");
                    }
                    else
                    {
                        // With no antibiotic data and no master object, the table token and both
                        // legend tokens are cleared together.
                        _FileData = _FileData.Replace("[AntibioticSensitivity]", "");
                        _FileData = _FileData.Replace("[SensitivityDetail]", "");
                        _FileData = _FileData.Replace("[Sensitivity]", "");
                    }
                }
                // Fills the body token placed by the switch. OrgList is empty when no table was
                // drawn, so any such token left in the template is removed.
                _FileData = _FileData.Replace("[MicrobiologyResult]", OrgList.ToString());
                // The technician signatures ('L') and the technician list are each loaded once,
                // before the loop over the distinct technician codes.
                DataTable dtLabTech = new Cylaza.Sysatro.CAS.Domain.LabResultBLL().GetLabTechnicianSignatures('L');
                DataTable dtTech;
                dtTech = new Cylaza.Sysatro.CAS.Domain.LabResultBLL().GetLabTechnician("", "");
                string _LabTech;
                string _LabTechQual;
                string _LabDesig;
                string _labTech1;
                _LabTech = "";
                _LabTechQual = "";
                _LabDesig = "";
                _labTech1 = "";
                for (int i = 0; i <= (dt.Rows.Count - 1); i++)
                {
                    if (!Microsoft.VisualBasic.Information.IsNothing(dtTech))
                    {
                        DataRow[] dr;
                        // A code with no entry in the technician list adds nothing, neither a name
                        // nor a comma.
                        dr = dtTech.Select("[LT_CODE]='" + dt.Rows[i]["LT_CODE"].ToString().Replace("'", "''") + "'");
                        if (!Microsoft.VisualBasic.Information.IsNothing(dr) && dr.Count() > 0)
                        {
                            // The name, qualification and designation are kept from the last
                            // technician matched. Only _LabTech collects all of them.
                            _labTech1 = System.Web.HttpUtility.HtmlEncode(Convert.ToString(dr[0]["LTC_DESC"]));
                            _LabTechQual = Information.IsDBNull(dr[0]["LTC_QUALIFICATION"]) ? "" : System.Web.HttpUtility.HtmlEncode(dr[0]["LTC_QUALIFICATION"].ToString());
                            _LabDesig = Information.IsDBNull(dr[0]["LTC_DESG"]) ? "" : System.Web.HttpUtility.HtmlEncode(dr[0]["LTC_DESG"].ToString());
                            // A comma goes before every technician after the first, ahead of its
                            // image. For example, T1 with a signature and T2 without give "<img
                            // …/> <br/>Name1, Name2".
                            _LabTech += _LabTech.Length > 0 ? ", " : "";
                            if (!Microsoft.VisualBasic.Information.IsNothing(dtLabTech) && dtLabTech.Rows.Count > 0)
                            {
                                DataRow[] drSIG;
                                drSIG = dtLabTech.Select("[DO_CODE]='" + dt.Rows[i]["LT_CODE"].ToString().Replace("'", "''") + "'");
                                if (!Microsoft.VisualBasic.Information.IsNothing(drSIG) && drSIG.Count() > 0)
                                {
                                    // The SIG bytes are embedded as a base64 PNG data URI, so the
                                    // image is part of the HTML itself and needs no separate file
                                    // or request.
                                    byte[] imageBytes = (byte[])drSIG[0]["SIG"];
                                    string myString = "data:image/png;base64," + Convert.ToBase64String(imageBytes);
                                    _LabTech += "<img src='" + myString + "'  height='50' /> <br/>";
                                }
                            }
                            _LabTech += "" + _labTech1 + "";
                        }
                    }
                }
                string _VerifiedDocName;
                _VerifiedDocName = "";
                // For each distinct checking-doctor code that is not null, doctor signatures ('D')
                // are looked up by DO_CODE. The doctor's name, qualification and designation
                // always come from the first master row, whatever the code.
                if (!Microsoft.VisualBasic.Information.IsNothing(dt_checkdocs))
                {
                    if (dt_checkdocs.Rows.Count > 0)
                    {
                        for (int i = 0; i <= (dt_checkdocs.Rows.Count - 1); i++)
                        {
                            if (!Microsoft.VisualBasic.Information.IsDBNull(dt_checkdocs.Rows[i]["MRC_CHECKDOCODE"]))
                            {
                                DataTable dtDoc;
                                dtDoc = new Cylaza.Sysatro.CAS.Domain.LabResultBLL().GetLabTechnicianSignatures('D');
                                DataRow[] dr;
                                dr = dtDoc.Select("[DO_CODE]='" + dt_checkdocs.Rows[i]["MRC_CHECKDOCODE"].ToString().Replace("'", "''") + "'");
                                string VerifiedDocName;
                                string VerifiedDocQual;
                                string VerifiedDocdesig;
                                VerifiedDocName = System.Web.HttpUtility.HtmlEncode(dttest.Rows[0]["DOC_NAME"].ToString());
                                VerifiedDocQual = System.Web.HttpUtility.HtmlEncode(dttest.Rows[0]["DOC_QUAL"].ToString());
                                VerifiedDocdesig = System.Web.HttpUtility.HtmlEncode(dttest.Rows[0]["DTC_DESC"].ToString());
                                if (dr != null && dr.Count() > 0)
                                {
                                    byte[] imageBytes = (byte[])dr[0]["SIG"];
                                    string myString = "data:image/png;base64," + Convert.ToBase64String(imageBytes);
                                    _VerifiedDocName += "<img src='" + myString + "'  height='50' /> <br/>";
                                    _VerifiedDocName += "" + VerifiedDocName + "";
                                    // A token is gone once replaced, so the first code that
                                    // reaches this point decides what the page shows. Later codes
                                    // still add to _VerifiedDocName but find no token to fill.
                                    _FileData = _FileData.Replace("[VerifiedDoctor]", _VerifiedDocName.ToString());
                                    _FileData = _FileData.Replace("[VerifiedDocQual]", VerifiedDocQual);
                                    _FileData = _FileData.Replace("[VerifiedDocDesig]", VerifiedDocdesig);
                                }
                                else
                                {
                                    _VerifiedDocName += "" + VerifiedDocName + "";
                                    _FileData = _FileData.Replace("[VerifiedDoctor]", _VerifiedDocName.ToString());
                                    _FileData = _FileData.Replace("[VerifiedDocQual]", VerifiedDocQual);
                                    _FileData = _FileData.Replace("[VerifiedDocDesig]", VerifiedDocdesig);
                                }
                            }
                        }
                        // If every code was null, nothing was appended, and the three tokens are
                        // cleared here.
                        if (_VerifiedDocName.Length == 0)
                        {
                            _FileData = _FileData.Replace("[VerifiedDoctor]", "");
                            _FileData = _FileData.Replace("[VerifiedDocQual]", "");
                            _FileData = _FileData.Replace("[VerifiedDocDesig]", "");
                        }
                    }
                    else
                    {
                        _FileData = _FileData.Replace("[VerifiedDoctor]", "");
                        _FileData = _FileData.Replace("[VerifiedDocQual]", "");
                        _FileData = _FileData.Replace("[VerifiedDocDesig]", "");
                    }
                }
                else
                {
                    _FileData = _FileData.Replace("[VerifiedDoctor]", "");
                    _FileData = _FileData.Replace("[VerifiedDocQual]", "");
                    _FileData = _FileData.Replace("[VerifiedDocDesig]", "");
                }
                // Signature images stay only for users whose menu rights contain a SIGNATURE
                // entry. Without that entry, or when the rights table is null, the technician text
                // becomes just the last matched name, with no images and no other names. An empty
                // rights table keeps the full text.
                DataTable dt_permission = new Cylaza.Sysatro.CAS.Domain.MenuBLL().GetUserMenuData(Convert.ToString(Session["HoCode"]), Convert.ToString(Session["UserCode"]), Convert.ToString(Session["UserName"]), "LR", "S", "");
                if (!Microsoft.VisualBasic.Information.IsNothing(dt_permission))
                {
                    if (dt_permission.Rows.Count > 0)
                    {
                        int iPer;
                        iPer = dt_permission.Select("[CMENU_UNIQUEID]='SIGNATURE'").Count();
                        if (!(iPer > 0))
                        {
                            _LabTech = _labTech1;
                        }
                    }
                }
                else
                    _LabTech = _labTech1;

                // The same technician text fills both [LabTechnician] and [ApprovedBY], and the
                // qualification fills both [LabTechQualification] and [ApprovDocDesignation].
                _FileData = _FileData.Replace("[LabTechnician]", _LabTech.ToString());
                _FileData = _FileData.Replace("[LabTechQualification]", _LabTechQual.ToString());
                _FileData = _FileData.Replace("[ApprovedBY]", _LabTech.ToString());
                _FileData = _FileData.Replace("[ApprovDocDesignation]", _LabTechQual.ToString());
                _FileData = _FileData.Replace("[LabTechDesig]", _LabDesig.ToString());
                // [Signature] is always cleared. Signatures appear only as images inside the name
                // tokens filled above.
                _FileData = _FileData.Replace("[Signature]", "");
            }
        }
        catch (Exception ex)
        {
            Exception error = ex;
            // The log line names the method and the request's raw URL. The bare throw that follows
            // rethrows the same exception with its stack intact, so the caller still sees the
            // failure.
            _genFun.AddToLogFile("Method : " + System.Reflection.MethodBase.GetCurrentMethod().Name + " , Exception: " + error.Message + " Exception Path : " + System.Web.HttpContext.Current.Request.RawUrl, error, "", "");
            throw;
        }
    }

}
