/*
 * Serves locally stored binary data and images through the platform helpers and asks the backend
 * to refresh them. Each read returns whatever is stored locally, then schedules a backend update
 * when the account, mandant and user are all set. The maximum age of that update depends on
 * whether local data exists and whether the item is a photo. Broadcast change and create events
 * for BinaryDataBO are relayed as ItemUpdated with the id and type, so consumers can reload.
 */
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
namespace DORRIVIK.Shared
{
    public class BinaryDataHelper
    {
        /// <summary>
        /// Local photos get a maximum age of one hour, and other binary data a maximum age of 360
        /// days.
        /// </summary>
        private static readonly TimeSpan _maxPhotoAge = new TimeSpan(1, 0, 0);
        private static readonly TimeSpan _maxBindataAge = new TimeSpan(360, 0, 0, 0);

        /// <summary>
        /// Both events go to one handler, which tells them apart by the event type.
        /// </summary>
        public BinaryDataHelper()
        {
            EventBroadcaster.Current.SubscribeEvent<LocalBOChangedEventArgs>(LocalBOChangedOrCreated);
            EventBroadcaster.Current.SubscribeEvent<LocalBOListChangedEventArgs>(LocalBOChangedOrCreated);
        }

        /// <summary>
        /// Raised once for each changed or created BinaryDataBO, carrying its GlobalID and
        /// DataType.
        /// </summary>
        public event EventHandler<(Guid id,EnumBinaryDataType type)> ItemUpdated;

        private void LocalBOChangedOrCreated(Type t, BroadcastEventArgs args)
        {
            var updatedbos = new List<BinaryDataBO>();

            if (t == typeof(LocalBOChangedEventArgs))
            {
                foreach (var x in ((args as LocalBOChangedEventArgs).ChangedBOs.Where(x => x is BinaryDataBO)))
                {
                    updatedbos.Add(x as BinaryDataBO);
                }
            }
            else if (t == typeof(LocalBOListChangedEventArgs))
            {
                var larg = args as LocalBOListChangedEventArgs;
                if (larg.BOType == typeof(BinaryDataBO))
                {
                    // For list changes only the created objects are relayed.
                    foreach (var x in larg.CreatedBOs)
                    {
                        updatedbos.Add(x as BinaryDataBO);
                    }
                }
            }

            foreach (var item in updatedbos)
            {
                ItemUpdated?.Invoke(this, (item.GlobalID, item.BO.DataType));
            }
        }

        /// <summary>
        /// Contains no await, so the result is ready as soon as the method returns. The returned
        /// stream is the local copy, possibly null, and the update is scheduled before returning.
        /// </summary>
        public async Task<Stream> GetRawDataAsync((Guid id, EnumBinaryDataType type) key, bool alternativedata = false)
        {
            var stm = EDKMApplicationSource.Application.PlatformDependentHelpers.GetBinData(key.id, key.type, alternativedata);

            var account = EDKMApplicationSource.Application.CurrentAccount;
            var mandant = EDKMApplicationSource.Application.CurrentMandant;
            var user = EDKMApplicationSource.Application.CurrentUser;
            if (account != null && mandant != null && user != null)
            {
                // Example: with a local photo, maxage is one hour and the last argument is 2; with
                // nothing stored locally, maxage is null and the last argument is 1.
                var maxage = stm != null ? ((key.type == EnumBinaryDataType.BewohnerPhoto || key.type == EnumBinaryDataType.UserPhoto) ? (TimeSpan?)_maxPhotoAge : (TimeSpan?)_maxBindataAge) : null;
                EDKMApplicationSource.Application.CoreBackend.ScheduleUpdateBinaryData(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, key.id, key.type, maxage, maxage != null ? 2 : 1);
            }

            return stm;
        }

        /// <summary>
        /// Same flow as GetRawDataAsync, but it returns the platform's image object, which may be
        /// null.
        /// </summary>
        public object GetImageData((Guid id, EnumBinaryDataType type) key, bool alternativedata = false)  
        {
            var image = EDKMApplicationSource.Application.PlatformDependentHelpers.GetImage(key.id, key.type, alternativedata);

            var account = EDKMApplicationSource.Application.CurrentAccount;
            var mandant = EDKMApplicationSource.Application.CurrentMandant;
            var user = EDKMApplicationSource.Application.CurrentUser;
            if (account != null && mandant != null && user != null)
            {
                var maxage = image != null ? ((key.type == EnumBinaryDataType.BewohnerPhoto || key.type == EnumBinaryDataType.UserPhoto) ? (TimeSpan?)_maxPhotoAge : (TimeSpan?)_maxBindataAge) : null;
                EDKMApplicationSource.Application.CoreBackend.ScheduleUpdateBinaryData(EDKMApplicationSource.Application.CurrentAccount, EDKMApplicationSource.Application.CurrentMandant, EDKMApplicationSource.Application.CurrentUser.BO.Login, EDKMApplicationSource.Application.CurrentUser.BO.Password, key.id, key.type, maxage, maxage != null ? 2 : 1);
            }

            return image;
        }
    }
}
