/*
 * Declares one mail-composing call whose optional callback receives a boolean result.
 */
using System;

namespace MiveRel.DS
{
    public interface ISendMailService
    {
        void ComposeMail(string[] recipients, string subject, string messagebody = null, Action<bool> completed = null);
    }

}
