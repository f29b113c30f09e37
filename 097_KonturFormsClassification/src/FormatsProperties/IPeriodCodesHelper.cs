/*
 * Declares the period-code toolkit. It compares and parses period code strings into a period,
 * modifiers and number. It parses and normalizes title instances and builds date periods from a
 * gfv with a year and period, or with a date. It parses enums from bit strings or from numbers.
 * Several operations come in pairs, a plain form and a Try form that returns bool and fills out
 * values.
 */
using System;
using Kontur.FormsClassification.Core.FormatsProperties;

namespace Kontur.FormsClassification.FormatsProperties
{
    public interface IPeriodCodesHelper
    {
        bool AreCodesEqual(string code1, string code2);
        void ParsePeriodsString(string code, out PeriodsEnum period, out PeriodModifiersEnum periodModifiers, out int periodNumber);
        int GetPeriodNumberFromCode(string code);
        bool TryParsePeriodsString(string code, out PeriodsEnum period, out PeriodModifiersEnum periodModifiers, out int periodNumber);
        TitleInstance ParseTitleInstance(string serializedTitleInstane);
        bool TryParseTitleInstance(string serializedTitleInstane, out TitleInstance titleInstance);
        TitleInstance NormalizeTitleInstance(TitleInstance titleInstance, TitleDescription titleDescription);
        TitleInstance HardNormalizeTitleInstance(TitleInstance titleInstance);
        DatePeriod BuildDatePeriod(TitleInstance titleInstance);
        /// <summary>
        /// Takes every input as a string, including the custom period bounds, and returns a
        /// PeriodsInstance rather than a DatePeriod.
        /// </summary>
        PeriodsInstance InitPeriodsDate(int gfv, string year, string period, string date, string customPeriodBegin, string customPeriodEnd);
        DatePeriod BuildDatePeriod(int gfv, int year, int periodValue);
        DatePeriod BuildDatePeriod(int gfv, int year, string periodValue);
        DatePeriod BuildDatePeriod(int gfv, DateTime dateTime);
        /// <summary>
        /// exceptionMessage defaults to null and checkSingle to false; the Try counterpart takes no
        /// message.
        /// </summary>
        T ParseEnumFromBitsString<T>(string code, string exceptionMessage = null, bool checkSingle = false);
        bool TryParseEnumFromBitsString<T>(string code, out T value, bool checkSingle = false);
        bool TryParseEnum<T>(string code, out T value, int numBase = 10, bool checkSingle = false);
        bool TryParseEnum<T>(int code, out T value, bool checkSingle = false);
        T InverseEnumNS<T>(T value);
        bool CheckPeriod(int gfv, string period);
        bool IsLiquidation(int gfv, string period);
    }
}
