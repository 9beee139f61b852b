/*
 * Decodes HTML character references in text: named entities from a small fixed table and decimal
 * numeric references are replaced by the characters they stand for. During type initialization the
 * table both fills the name-to-character dictionary and is joined into a regex alternation. For
 * that reason the dictionary must be declared above the regex fields, so the static initializers
 * can see it. ReplaceEntities runs the named pass first, then the numeric pass, each through its
 * own match evaluator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using torteNia.DAL.Types;

namespace torteNia.Utils
{
    public class EntitiesToText
    {
        /// <summary>
        /// Pairs an entity name, without the &amp; and ;, with the single character it decodes to.
        /// </summary>
        private struct EntityToCode
        {
            public string entity;
            public char character;

            public EntityToCode(string _entity, char _code)
            {
                this.entity = _entity;
                this.character = _code;
            }
        }

        /// <summary>
        /// Filled only as a side effect of building entityTextRegExp. Static initializers run in
        /// textual order, so this field must stay above that one or Add would hit null.
        /// </summary>
        private static Dictionary<string, char> _entitiesDictionary = new Dictionary<string, char>();        

        /// <summary>
        /// Names are matched case-sensitively, so "Alpha" and "alpha" are distinct entries. A
        /// repeated name would make Add throw during type initialization.
        /// </summary>
        private static EntityToCode[] _entitiesTable = new EntityToCode[] {
        new EntityToCode("nbsp", ' '),
        new EntityToCode("quot", '"'),
		new EntityToCode("amp", '&'),
		new EntityToCode("lt", '<'),
		new EntityToCode("gt", '>'),
 		new EntityToCode("ndash", '–'),
		new EntityToCode("mdash", '—'),
		new EntityToCode("lsquo", '‘'),
		new EntityToCode("rsquo", '’'),
		new EntityToCode("euro", '€'),
		new EntityToCode("Alpha", 'Α'),
		new EntityToCode("Beta", 'Β'),
		new EntityToCode("Gamma", 'Γ'),
		new EntityToCode("alpha", 'α'),
		new EntityToCode("beta", 'β'),
		new EntityToCode("gamma", 'γ')
        };        

        /// <summary>
        /// The table yields a pattern like "&amp;(nbsp|quot|amp|...|gamma);", where group 1 is the
        /// entity name.
        /// </summary>
        private static string entityTextRegExp = string.Format("&({0});", GetEntitiesAlternativesRegex());

        private static Regex regEntityText = new Regex(entityTextRegExp, RegexOptions.Singleline);        

        private static Regex regEntityCodes = new Regex("&#([0-9]+);", RegexOptions.Singleline);

        /// <summary>
        /// Returns the names joined with "|" and, as a required side effect, loads every pair into
        /// _entitiesDictionary.
        /// </summary>
        private static string GetEntitiesAlternativesRegex()
        {
            StringBuilder sb = new StringBuilder();
            
            foreach (EntityToCode item in _entitiesTable)
            {
                _entitiesDictionary.Add(item.entity, item.character);

                sb.Append(item.entity);
                sb.Append('|');
            }
            // Drops the trailing separator left by the loop; an empty table gives an empty string.
            if (sb.Length > 0 && sb[sb.Length - 1] == '|')
            {
                sb.Remove(sb.Length - 1, 1);
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// Only names from the table can match the regex, so the space fallback is reached only if
        /// the dictionary and the pattern disagree.
        /// </summary>
        public static string EntitiesTextEvaluator(Match m)
        {
            string entityName = m.Groups[1].Value;

            char charCode = ' ';
            if (!_entitiesDictionary.TryGetValue(entityName, out charCode))
            {
                charCode = ' ';
            }

            // The char widens to an int code point; every table character is a single UTF-16 unit.
            return char.ConvertFromUtf32(charCode);
        }

        /// <summary>
        /// A number that fails to parse (including one too long for int), exceeds U+10FFFF or falls
        /// in the surrogate range D800–DFFF becomes a space, since ConvertFromUtf32 throws for
        /// these. For example, "&amp;#8364;" parses to 8364 and returns "€".
        /// </summary>
        public static string EntitiesCodeEvaluator(Match m)
        {
            string number = m.Groups[1].Value;

            int charCode = 32;
            if (!int.TryParse(number, out charCode) || charCode > 0x10FFFF || (charCode >= 0xD800 && charCode <= 0xDFFF))
            {
                charCode = 32;
            }

            return char.ConvertFromUtf32(charCode);
        }

        /// <summary>
        /// Hexadecimal references such as "&amp;#x41;" match neither pattern and stay as they are.
        /// </summary>
        public static string ReplaceEntities(string html)
        {
            html = regEntityText.Replace(html, new MatchEvaluator(EntitiesTextEvaluator));
            html = regEntityCodes.Replace(html, new MatchEvaluator(EntitiesCodeEvaluator));

            return html;
        }

    }
}
