/*
 * Two request shapes, each carrying the JsonAuth company with store and terminal codes. The upload
 * request adds a list of counted StockCountItem rows, and the close request names one document
 * number.
 */
using System.Collections.Generic;
using RenlaLor.Models;

namespace JsonDataClass.Request
{
    public class StockCountUploadRequest
    {
        public JsonAuth Auth { get; set; }
        public string StoreCode { get; set; }
        public string TerminalCode { get; set; }
        public List<StockCountItem> SubmitStockCountRequest { get; set; }
    }

    public class JsonCloseStockCountReq
    {
        public JsonAuth Auth { get; set; }
        public string DocNo { get; set; }
        public string StoreCode { get; set; }
        public string TerminalCode { get; set; }
    }
}
