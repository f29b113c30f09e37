using System;
using System.Globalization;
using System.Threading;
using TelnoVik.LIT.DOM;
using Xunit;

namespace Tests.TelnoVikLITDOM
{
    /// <summary>
    /// A date is written by the shipped "date" type in its dd.MM.yyyy form, as a formula's result or
    /// a typed value set on a node is.
    /// </summary>
    public class DateTypeTests
    {
        [Fact]
        public void Date_IsWrittenAsDayMonthYear_WhateverTheCulture()
        {
            var date = new TypesBase(DomCheckTests.LoadSchema("<schema><types_base/></schema>").RootNode.GetSingleNode("types_base")).GetType("date");
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                Assert.Equal("05.03.2024", date.Object2String(new DateTime(2024, 3, 5)));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
