using System.Linq;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// XmlHelper.Read as its callers use it: the ids of the web service's periodical lists, and
    /// the NewsComponent nodes of an issue's NewsML (the periodical e-mail output's text format).
    /// </summary>
    public class XmlHelperTests
    {
        [Fact]
        public void ReadGivesTheContentOfEveryMatchEvenBackToBack()
        {
            Assert.Equal(new[] { "1", "2", "3" }, XmlHelper.Read("<issues><id>1</id><id>2</id><id>3</id></issues>", "id").ToArray());
        }

        [Fact]
        public void ReadWholeNodesGivesIndentedSiblingsAndNamesInAnyCase()
        {
            Assert.Equal(new[] { "<NewsComponent>A</NewsComponent>", "<NewsComponent>B</NewsComponent>" },
                XmlHelper.Read("<NewsItem>\n  <NewsComponent>A</NewsComponent>\n  <NewsComponent>B</NewsComponent>\n</NewsItem>", "NewsComponent", true).ToArray());
            Assert.Equal(new[] { "<Newscomponent>A</Newscomponent>" },
                XmlHelper.Read("<NewsItem><Newscomponent>A</Newscomponent></NewsItem>", "NewsComponent", true).ToArray());
        }
    }
}
