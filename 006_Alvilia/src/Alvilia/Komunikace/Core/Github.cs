using Octokit;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Alvilia.Komunikace.Core
{
    /// <summary>
    /// Issues of the company's GitHub repositories (tasks are synchronised with them). The API address,
    /// the owner and the token are settings; without an address or owner nothing is asked.
    /// </summary>
    public static class Github
    {
        public static string ApiUrl { get; set; }
        public static string Owner { get; set; }
        public static string Token { get; set; }

        /// <summary>Repository of a single issue looked up by its number.</summary>
        public static string Repository { get; set; } = "aplexerp_win";

        private static GitHubClient DejKlienta()
        {
            if (string.IsNullOrWhiteSpace(ApiUrl) || string.IsNullOrWhiteSpace(Owner))
                throw new InvalidOperationException("Připojení ke GitHubu není nastaveno.");
            var client = new GitHubClient(new ProductHeaderValue("Torravio"), new Uri(ApiUrl));
            if (!string.IsNullOrEmpty(Token))
                client.Credentials = new Credentials(Token);
            return client;
        }

        /// <summary>
        /// Issues of all the owner's repositories updated since the time; open ones unless the filter
        /// asks for others. Each issue carries its repository.
        /// </summary>
        public static async Task<IReadOnlyList<Issue>> DownloadIssuesFromGithubRepoUpdatedAfter(DateTimeOffset since, ItemStateFilter filter = ItemStateFilter.Open)
        {
            return await DejKlienta().Issue.GetAllForOrganization(Owner, new IssueRequest { Since = since, State = filter, Filter = IssueFilter.All });
        }

        public static async Task<Issue> DownloadIssue(int number)
        {
            return await DejKlienta().Issue.Get(Owner, Repository, number);
        }
    }
}
