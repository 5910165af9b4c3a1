/*
 * Media types a request can accept; each Description holds the MIME string and each explicit
 * number fixes the value. It matches ContentType member for member.
 */
using System.ComponentModel;

namespace VALNEVIK.Common.Model
{
    public enum AcceptType
    {
        [Description("text/plain")]
        Text = 0,
        [Description("image/jpeg")]
        Image = 1,
        [Description("application/json")]
        Json = 2,
        [Description("application/pdf")]
        Pdf = 3,
        [Description("application/msword")]
        Word = 4,
        [Description("application/atom+xml")]
        Atom = 5,
        [Description("text/html")]
        Html = 6
    }
}
