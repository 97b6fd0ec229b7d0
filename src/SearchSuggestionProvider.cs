/*
 * Supplies autocomplete suggestions by filtering SearchDataFactory's collections with a
 * case-insensitive substring match on the trimmed filter text.
 */
using System;
using System.Collections;
using System.Linq;
using AutoCompleteTextBox.Editors;

namespace QuickSearchAddin
{
    public class SearchSuggestionProvider : ISuggestionProvider
    {
        /// <summary>
        /// Gets the suggestions.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns>The suggestions.</returns>
        public IEnumerable GetSuggestions(string filter)
        {
            // A blank filter returns null, meaning no suggestions.
            if (string.IsNullOrWhiteSpace(filter))
            {
                return null;
            }

            try
            {
                // Ribbon matches are not capped, while backstage and application matches are each
                // limited to five. Results come ribbon first, in collection order.
                var ribbonResults = SearchDataFactory.RibbonCommands
                    .Where(cmd => cmd.Keywords.Any(ph => ph.ToUpperInvariant().Contains(filter.Trim().ToUpperInvariant()))).AsParallel().AsOrdered();
                
                var backstageResults = SearchDataFactory.BackstageCommands
                    .Where(cmd => cmd.Keywords.Any(ph => ph.ToUpperInvariant().Contains(filter.Trim().ToUpperInvariant()))).AsParallel().AsOrdered().Take(5);
                
                // Applications are matched on caption or description, not on keywords.
                var appResults = SearchDataFactory.MbApplications
                    .Where(cmd => cmd.Caption.ToUpperInvariant().Contains(filter.Trim().ToUpperInvariant()) || cmd.Description.ToUpperInvariant().Contains(filter.Trim().ToUpperInvariant())).AsParallel().AsOrdered().Take(5);

                var results = ribbonResults.ToList();
                results.AddRange(backstageResults);
                results.AddRange(appResults);
                return results;
            }
            catch
            {
                return null;
            }
        }
    }
}
