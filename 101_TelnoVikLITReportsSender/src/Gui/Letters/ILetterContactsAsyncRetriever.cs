/*
 * Run starts a filtered lookup and Cancel stops it; results arrive through ContactsReceived, not
 * as return values.
 */
using System;
using System.Collections.Generic;
using Kontur.KELite.Api.Client.V1.ControllingUnits.POCOs;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public interface ILetterContactsAsyncRetriever
    {
        event Action<List<ControllingUnitDTO>> ContactsReceived;
        void Run(string filter);
        void Cancel();
    }
}
