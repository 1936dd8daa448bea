/*
 * Declares payment operations: charging a card or electronic check by a Guid token, saving and
 * editing either kind of details, and deleting a card, each returning a string.
 */
using System;
using JaltaLio.Common.PaymentService.Models;

namespace JaltaLio.Common.PaymentService
{
    public interface IPaymentService
    {
        string RunCreditCardTransaction(decimal amount, Guid token, string currency, int vendorId);
        string RunEcheckTransaction(decimal amount, Guid token, string currency, int vendorId);
        string SaveCard(CardDTO model);
        string SaveEcheck(EcheckDTO model);
        string EditCard(CardDTO model);
        string EditEcheck(EcheckDTO model);
        string DeleteCard(Guid token);
    }
}
