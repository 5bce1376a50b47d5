using System.Globalization;
using System.Text;

namespace MiveRel.Portable.Commons
{
    public static class StringUtil
    {
        /// <summary>
        /// Drops the Vietnamese accents so that search ignores them, e.g. "Đà Nẵng" gives "Da Nang".
        /// </summary>
        public static string RemoveSign4VietnameseString(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            foreach (char c in text.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    builder.Append(c);
                }
            }
            return builder.ToString().Normalize(NormalizationForm.FormC).Replace('đ', 'd').Replace('Đ', 'D');
        }
    }
}
