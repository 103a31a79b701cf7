/*
 * Holds a missed-call row that a view can bind to, plus behaviour-free classes that nest as
 * MissedCallRoot, Result, CallConfig and Data, where Data carries a page of Item entries and
 * paging counts. cMissedResult keeps each value in a private field and raises a change
 * notification from every setter, keyed by a cLabelsArray constant, so bound controls refresh on
 * each assignment even when the value is unchanged. Nothing here copies Item values into
 * cMissedResult.
 */
using MeldeRix.BaseClasses;
using MeldeRix.Engine;
using MeldeRix.Engine.Base;
using System;
using System.Collections.Generic;
using System.Windows;

namespace MeldeRix.ViewModel
{
    public class cMissedResult : BaseNotifyViewModel
    {
        private Int32 _prefid;
        private Int32 _CustomerId;
        private Int32 _CustomerCallId;
        private String _caluid;
        private String _cname;
        private Int64? _reqdate;
        /// <summary>
        /// Unlike the other fields this one is public, and assigning it directly skips the
        /// notification that the sDateTime setter raises, so a bound view would keep showing the
        /// old text.
        /// </summary>
        public String _sDateTime;
        public Int32 prefid
        {
            get { return _prefid; }
            set
            {
                _prefid = value;
                OnPropertyChanged(cLabelsArray.Col61);
            }
        }
        public Int32 CustomerCallId
        {
            get { return _CustomerCallId; }
            set
            {
                _CustomerCallId = value;
                OnPropertyChanged(cLabelsArray.Col55);
            }
        }
        public String caluid
        {
            get { return _caluid; }
            set
            {
                _caluid = value;
                OnPropertyChanged(cLabelsArray.Col57);
            }
        }
        public String cname
        {
            get { return _cname; }
            set
            {
                _cname = value;
                OnPropertyChanged(cLabelsArray.Col26);
            }
        }
        /// <summary>
        /// Nullable, so a row can exist without a request time; Item.reqdate is a plain long that
        /// defaults to 0 instead.
        /// </summary>
        public Int64? reqdate
        {
            get { return _reqdate; }
            set
            {
                _reqdate = value;
                OnPropertyChanged(cLabelsArray.Col60);
            }
        }

        public String sDateTime
        {
            get
            {
                return _sDateTime;

            }
            set
            {
                _sDateTime = value;
                OnPropertyChanged(cLabelsArray.Col54);
            }
        }

        public Int32 CustomerId
        {
            get { return _CustomerId; }
            set
            {
                _CustomerId = value;
                OnPropertyChanged(cLabelsArray.Col56);
            }
        }
    }
    public class CallConfig
    {
        public int min { get; set; }
    }

    public class Item
    {
        public int prefid { get; set; }
        public string id { get; set; }
        public string cname { get; set; }
        public long reqdate { get; set; }
        public int callId { get; set; }
    }

    public class Data
    {
        public int page { get; set; }
        public int pageSize { get; set; }
        public int totalPages { get; set; }
        /// <summary>
        /// Stays null unless something assigns it, so code that walks the page must check it first.
        /// </summary>
        public List<Item> items { get; set; }
        public int totalRecords { get; set; }
    }

    public class Result
    {
        public CallConfig callConfig { get; set; }
        public Data data { get; set; }
    }

    public class MissedCallRoot
    {
        public int statusCode { get; set; }
        public bool success { get; set; }
        public Result result { get; set; }
        public long currentTime { get; set; }
    }

}
