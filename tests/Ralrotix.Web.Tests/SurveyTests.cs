/*
 * Drives the survey page over HTTP as separate respondents, each a Browser whose cookies keep its
 * identity between requests. Vote loads the form and posts it back with the submit field, and
 * IsChecked and Report read answers out of the returned markup. Tests in the Site collection run
 * one at a time under xUnit, so report counts read before and after a vote change only by that
 * vote.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Ralrotix.Web.Tests
{
    /// <summary>
    /// The example's survey page (example/Survey.aspx, an ISurveyPage) saving to [dbo].[SuperSurvey] through
    /// MSSQLPlus, SqlClient and the SQL Server stand-in.
    /// </summary>
    [Collection("Site")]
    public class SurveyTests
    {
        /// <summary>
        /// Loading the page first supplies the hidden view state and event validation that Post
        /// copies; fields are name/value pairs, and the "Submit" pair is appended last so the post
        /// presses the submit button.
        /// </summary>
        internal static string Vote(Browser respondent, params string[] fields)
        {
            return respondent.Post("/Survey.aspx", respondent.Get("/Survey.aspx"), fields.Concat(new[] { "Submit", "提交" }).ToArray());
        }

        private static bool IsChecked(string page, string name, string value)
        {
            // Matches only when checked="true" comes first and type, name and value follow in that
            // order, so other attribute orders read as unchecked.
            return Regex.IsMatch(page, "<input checked=\"true\" type=\"(radio|checkbox)\" name=\"" + name + "\" value=\"" + value + "\"");
        }

        /// <summary>Votes, bar width and share of one answer in the report (0 votes when it has none).</summary>
        private static int[] Report(string report, string answer)
        {
            // Group 1 is the optional bar; inside it group 2 is the votes in the alt text, 3 the
            // total, 4 the percent, 5 the signed width and 6 the number after the image. An answer
            // without votes keeps its item with an empty second cell.
            Match match = Regex.Match(report, "<li[^>]*>" + answer + "</li><li[^>]*>(<img src=\"[^\"]*\" alt=\"该项目共获得(\\d+)票，\n占总票数(\\d+)的(\\d+)%\" style=\"width:(-?\\d+)%;height:10px;\" /> (\\d+))?</li>");
            Assert.True(match.Success, answer + " is not in the report");
            if (!match.Groups[1].Success)
            {
                return new int[] { 0, 0, 0, 0 };
            }
            // The alt-text count and the trailing count must agree before {votes, total, percent,
            // width} is returned.
            Assert.Equal(match.Groups[2].Value, match.Groups[6].Value);
            return new int[] { int.Parse(match.Groups[2].Value), int.Parse(match.Groups[3].Value), int.Parse(match.Groups[4].Value), int.Parse(match.Groups[5].Value) };
        }

        [Fact]
        public void Answers_AreSavedAndShownToTheSameRespondentOnReturn()
        {
            Browser respondent = new Browser();
            Vote(respondent, "color", "蓝", "OtherColor", "紫色", "Apple", "苹果", "Grape", "葡萄");

            string page = respondent.Get("/Survey.aspx");
            Assert.True(IsChecked(page, "color", "蓝"));
            Assert.False(IsChecked(page, "color", "红"));
            Assert.True(IsChecked(page, "Apple", "苹果"));
            Assert.True(IsChecked(page, "Grape", "葡萄"));
            Assert.False(IsChecked(page, "Pear", "梨"));
            Assert.Contains("name=\"OtherColor\" type=\"text\" value=\"紫色\"", page);
            // Voting again replaces the saved other colour, and the response already shows the new
            // one.
            Assert.Contains("name=\"OtherColor\" type=\"text\" value=\"橙色\"", Vote(respondent, "color", "蓝", "OtherColor", "橙色"));

            // A fresh Browser has no cookies, so it sees none of the first respondent's answers.
            string other = new Browser().Get("/Survey.aspx");
            Assert.False(IsChecked(other, "color", "蓝"));
            Assert.Contains("name=\"OtherColor\" type=\"text\" value=\"\"", other);
        }

        [Fact]
        public void Report_CountsEachAnswerOncePerRespondent()
        {
            Browser reader = new Browser();
            string before = reader.Get("/Survey.aspx?report=1");
            Browser respondent = new Browser();
            Vote(respondent, "color", "红", "Pear", "梨");
            // The repeated identical vote must not add to the count; its response is kept to check
            // the counts shown on the form.
            string counted = Vote(respondent, "color", "红", "Pear", "梨");

            string after = reader.Get("/Survey.aspx?report=1");
            int[] red = Report(after, "红"), blue = Report(after, "蓝"), pear = Report(after, "梨");
            Assert.Equal(Report(before, "红")[0] + 1, red[0]);
            Assert.Equal(Report(before, "蓝")[0], blue[0]);
            Assert.Equal(Report(before, "梨")[0] + 1, pear[0]);
            // Total is red plus blue; percent is votes*100/total rounded down and width is 10
            // less, floored at 0: 3 red and 1 blue give 75 and 65.
            Assert.Equal(red[0] + blue[0], red[1]);
            Assert.Equal(red[0] * 100 / red[1], red[2]);
            Assert.Equal(System.Math.Max(0, red[2] - 10), red[3]);
            Assert.Contains("WebResource.axd", Regex.Match(after, "<img src=\"([^\"]*)\" alt=\"该项目").Groups[1].Value);
            Assert.DoesNotContain("name=\"OtherColor\"", after);

            Assert.Contains("红[<span class=\"count\">" + red[0] + "票</span>]", counted);
            Assert.Contains("梨[<span class=\"count\">" + pear[0] + "票</span>]", counted);
        }

        [Fact]
        public void Validator_RejectsAnswersOutsideItsRangeOnTheServerAndRegistersItsScript()
        {
            Browser respondent = new Browser();
            string page = respondent.Get("/Survey.aspx");
            Assert.Contains("function SurveyRadioButtonValidatorEvaluateIsValid(val)", page);
            Assert.Contains("ColorValidator.evaluationfunction = \"SurveyRadioButtonValidatorEvaluateIsValid\";\nColorValidator.min = \"1\";\nColorValidator.max = \"2\";", page);

            // With no colour the validator fails on the server: Apple stays checked in the
            // returned form but a fresh GET shows nothing saved.
            string rejected = Vote(respondent, "Apple", "苹果");
            Assert.Contains("style=\"color:Red;\">请选一种颜色或写下别的颜色</span>", rejected);
            Assert.True(IsChecked(rejected, "Apple", "苹果"));
            Assert.False(IsChecked(respondent.Get("/Survey.aspx"), "Apple", "苹果"));

            // Other-colour text alone satisfies the validator, so the error is hidden and Apple is
            // saved.
            string accepted = Vote(respondent, "OtherColor", "绿", "Apple", "苹果");
            Assert.Contains("style=\"visibility:hidden;color:Red;\">请选一种颜色或写下别的颜色</span>", accepted);
            Assert.True(IsChecked(respondent.Get("/Survey.aspx"), "Apple", "苹果"));

            Browser refreshing = new Browser();
            // The Refresh button posts back without saving, and Pear comes back unchecked.
            string refreshed = refreshing.Post("/Survey.aspx", refreshing.Get("/Survey.aspx"), "Pear", "梨", "Refresh", "刷新");
            Assert.Contains("<input type=\"checkbox\" name=\"Pear\" value=\"梨\" />", refreshed);
            Assert.False(IsChecked(refreshing.Get("/Survey.aspx"), "Pear", "梨"));
        }
    }
}
