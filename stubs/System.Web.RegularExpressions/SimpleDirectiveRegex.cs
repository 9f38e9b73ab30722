// Stand-in for SimpleDirectiveRegex of the framework's System.Web.RegularExpressions, which Mono
// ships empty. It finds one <%@ ... %> directive per match: the group "attrname" captures the
// directive's name first and then each attribute's name; "attrval" captures an empty value for the
// directive's name and then each attribute's value, so capture i of both groups belongs together.
namespace System.Web.RegularExpressions
{
    using System.Text.RegularExpressions;

    public class SimpleDirectiveRegex : Regex
    {
        public SimpleDirectiveRegex()
            : base(@"<%@\s*(?<attrname>[\w:.]+)(?<attrval>)(?:\s+(?<attrname>[\w:.]+)\s*=\s*(?:""(?<attrval>[^""]*)""|'(?<attrval>[^']*)'|(?<attrval>[^\s""'%>]+)))*\s*%>")
        {
        }
    }
}
