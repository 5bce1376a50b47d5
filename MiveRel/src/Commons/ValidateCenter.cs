using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MiveRel.FilterControls;
using MiveRel.Portable.Commons;
using MiveRel.ViewModels;

namespace MiveRel.Commons
{
    /// <summary>
    /// Result of a form check: Message is shown when IsError is true.
    /// </summary>
    public class ValidateResult : ValidateData
    {
    }

    /// <summary>
    /// Checks of the parcel entry forms.
    /// </summary>
    public static class ValidateCenter
    {
        /// <summary>
        /// A mailer number is written in capitals: the typed text comes back upper-cased. A character
        /// other than A-Z and 0-9 stays on screen, and ValidateQuickInputAsync reports it.
        /// </summary>
        public static string ValidateMailerId(string newText, string oldText)
        {
            return newText.ToUpperInvariant();
        }

        /// <summary>
        /// Checks the number, weight and size, then prices the parcel; a parcel that can't be priced
        /// can't be saved.
        /// </summary>
        public static async Task<ValidateResult> ValidateQuickInputAsync(QuickInputItemViewModel input)
        {
            var result = new ValidateResult();
            decimal weight, size;
            if (string.IsNullOrEmpty(input.MailerId))
            {
                result.Message = GlobalParameter.MAILER_NO_NULL_MESSAGE_STRING;
            }
            else if (!Regex.IsMatch(input.MailerId, "^[A-Z0-9]*$"))
            {
                result.Message = GlobalParameter.MAILER_WRONG_FORMAT_MESSAGE_STRING;
            }
            else if (!decimal.TryParse(input.Weight, out weight))
            {
                result.Message = GlobalParameter.WRONG_WEIGHT_MESSAGE_STRING;
            }
            else if (weight <= 0 || !decimal.TryParse(input.Lenght, out size)
                || !decimal.TryParse(input.Width, out size) || !decimal.TryParse(input.Height, out size))
            {
                result.Message = GlobalParameter.REQUIRE_SIZE_WEIGHT_STRING;
            }
            else
            {
                try
                {
                    await input.CaculatorPriceAsync();
                }
                catch (Exception)
                {
                    input.CurrentQuickInputModel = null;
                }
                if (input.CurrentQuickInputModel == null)
                {
                    result.Message = GlobalParameter.FAILED_CACULATOR_PRICE_STRING;
                }
            }
            result.IsError = result.Message != null;
            return result;
        }
    }
}
