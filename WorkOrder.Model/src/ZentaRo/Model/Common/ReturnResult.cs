/*
 * Result of an operation: a Success flag, false by default, and a message.
 */
namespace ZentaRo.Model.Common
{
    public class ReturnResult
    {
        public bool Success { get; set; }
        public string Msg { get; set; }
    }
}
