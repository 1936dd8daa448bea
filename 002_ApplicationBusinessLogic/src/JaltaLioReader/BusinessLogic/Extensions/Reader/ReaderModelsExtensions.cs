/*
 * Converts reader info between the reader library model and the application property model. The
 * reader type is stored as its enum name in text form, and ToModel on the property model parses
 * that name back into the enum.
 */
using JaltaLio.Mobile.Application.Core.Models.Reader;
using JaltaLio.Mobile.Reader.Enums;
using JaltaLio.Mobile.Reader.Models;

namespace JaltaLio.Mobile.Application.BusinessLogic.Extensions.Reader
{
    public static class ReaderModelsExtensions
    {
        public static ReaderInfoProperties ToModel(this ReaderInfo model)
        {
            return new ReaderInfoProperties
            {
                Id = model.Id,
                DisplayId = model.DisplayId,
                FirmwareVersion = model.FirmwareVersion,
                Name = model.Name,
                ReaderType = model.ReaderType.ToString()
            };
        }

        public static ReaderInfo ToModel(this ReaderInfoProperties model)
        {
            return new ReaderInfo
            {
                Id = model.Id,
                DisplayId = model.DisplayId,
                FirmwareVersion = model.FirmwareVersion,
                Name = model.Name,
                ReaderType = (ReaderType)System.Enum.Parse(typeof(ReaderType), model.ReaderType)
            };
        }
    }
}
