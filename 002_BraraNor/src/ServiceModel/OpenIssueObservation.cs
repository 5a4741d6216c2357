/*
 * Open issue observation as fetched. It puts contractor, contact, reconcile, closer, safety
 * category, action codes, due and completion dates, segment and inspection type into one flat
 * record, along with comment history, numbered custom data slots and uncorrected images. Nullable
 * ids and dates mark values that can be absent.
 */
using Newtonsoft.Json;
using System;

namespace BraraNor.ServiceModel
{
    public class OpenIssueObservation
    {
        public int id { get; set; }
        /// <summary>
        /// Nullable ids can hold null for an absent link. safetyCategoryID and safetySubCategoryID
        /// are plain ints and default to 0.
        /// </summary>
        public int? contractorID { get; set; }
        public string contractorName { get; set; }
        public int? contactID { get; set; }
        public string contactName { get; set; }
        public string reconcileName { get; set; }
        public int? reconcileID { get; set; }
        public string reconcileType { get; set; }
        public int? segmentID { get; set; }
        public int? closedByID { get; set; }
        public string closedByName { get; set; }
        public int safetyCategoryID { get; set; }
        public string safetyCategoryLabel { get; set; }
        public int safetySubCategoryID { get; set; }
        public string safetySubCategoryLabel { get; set; }
        public string severityCode { get; set; }
        public string antecedentCode { get; set; }
        public string actionRequiredCode { get; set; }
        public string actionTakenCode { get; set; }
        public string assignedToCode { get; set; }
        /// <summary>
        /// Unlike the other ids, this one is a string, so parse it before comparing it with int
        /// ids.
        /// </summary>
        public string assignedToContactID { get; set; }
        public string assignedToContactName { get; set; }
        public string correctedByCode { get; set; }
        public DateTime? dueDate { get; set; }
        public DateTime? actionCompleteDate { get; set; }
        /// <summary>
        /// comments holds a single text, while commentsList holds the dated entries with author
        /// names.
        /// </summary>
        public string comments { get; set; }
        public OpenIssueComment[] commentsList { get; set; }
        public string recommendationComments { get; set; }
        public int? projectSegmentID { get; set; }
        public string projectSegmentName { get; set; }
        public int inspectionTypeID { get; set; }
        public string inspectionTypeCode { get; set; }

        /// <summary>
        /// Twelve text, four date and four numeric slots follow. Passing a slot name such as
        /// customDataNumeric2 through AdjustCodeEnum yields CUSTOM_DATA_NUMERIC_2.
        /// </summary>
        public string customDataText1 { get; set; }
        public string customDataText2 { get; set; }
        public string customDataText3 { get; set; }
        public string customDataText4 { get; set; }

        public string customDataText5 { get; set; }
        public string customDataText6 { get; set; }
        public string customDataText7 { get; set; }
        public string customDataText8 { get; set; }

        public string customDataText9 { get; set; }
        public string customDataText10 { get; set; }
        public string customDataText11 { get; set; }
        public string customDataText12 { get; set; }

        public DateTime? customDataDate1 { get; set; }
        public DateTime? customDataDate2 { get; set; }
        public DateTime? customDataDate3 { get; set; }
        public DateTime? customDataDate4 { get; set; }

        /// <summary>
        /// The numeric slots are strings here, while ObservationCustomNumber holds a double, so
        /// moving values between them needs parsing.
        /// </summary>
        public string customDataNumeric1 { get; set; }
        public string customDataNumeric2 { get; set; }
        public string customDataNumeric3 { get; set; }
        public string customDataNumeric4 { get; set; }

        public OpenIssueImage[] uncorrectedImageList { get; set; }
    }
}
