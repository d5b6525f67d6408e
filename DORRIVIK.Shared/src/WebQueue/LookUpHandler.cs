/*
 * Adds lookup change notification to the base list handling. After the base has processed a list,
 * the distinct trimmed LookUpName values from lookup item representations of four RR levels are
 * mapped to LookUpTypeEnum values, and one LookUpChangedEventArgs listing the matched types is
 * fired on the UI task scheduler. Single objects are handled by the base alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using DORRIVIK.Shared;
using SQLite;
using Newtonsoft.Json;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared.Backend.RR.V1_Level1;
using DORRIVIK.Shared.Backend.RR.V1_Level2;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Shared.REST;

namespace DORRIVIK.Shared.WebQueue
{
    public class LookUpHandler : HandlerBase
    {
        protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
        {

            return base.OnProcessObject(rr, login, password);
        }
        protected override void OnProcessList(IEnumerable<ResourceRepresentationBase> rrs, string login, string password)
        {
            base.OnProcessList(rrs, login, password);

            // Builds a reverse map from each enum value's string value to the value itself.
            // Dictionary.Add throws an ArgumentException if two enum values share a string value.
            Dictionary<string, LookUpTypeEnum> dictionary = new Dictionary<string, LookUpTypeEnum>();
            foreach (LookUpTypeEnum value in Enum.GetValues(typeof(LookUpTypeEnum)))
            {
                dictionary.Add(value.GetStringValue(), value);
            }

            List<LookUpTypeEnum> affected = new List<LookUpTypeEnum>();
            List<string> lookupnames = new List<string>();
            // Each level is grouped separately, so one name can appear once per level. The
            // grouping in the loop below removes those duplicates; for example, name "A" from
            // Level1 and Level2 yields one affected entry.
            lookupnames.AddRange(rrs.Where(x => x is DORRIVIK.Shared.Backend.RR.V1_Level1.LookupItemRR).Cast<DORRIVIK.Shared.Backend.RR.V1_Level1.LookupItemRR>().GroupBy(x => x.LookUpName.Trim()).Select(x => x.Key).ToList());
            lookupnames.AddRange(rrs.Where(x => x is DORRIVIK.Shared.Backend.RR.V1_Level2.LookupItemRR).Cast<DORRIVIK.Shared.Backend.RR.V1_Level2.LookupItemRR>().GroupBy(x => x.LookUpName.Trim()).Select(x => x.Key).ToList());
            lookupnames.AddRange(rrs.Where(x => x is DORRIVIK.Shared.Backend.RR.V1_Level4.LookupItemRR).Cast<DORRIVIK.Shared.Backend.RR.V1_Level4.LookupItemRR>().GroupBy(x => x.LookUpName.Trim()).Select(x => x.Key).ToList());
            lookupnames.AddRange(rrs.Where(x => x is DORRIVIK.Shared.Backend.RR.V1_Level6.LookupItemRR).Cast<DORRIVIK.Shared.Backend.RR.V1_Level6.LookupItemRR>().GroupBy(x => x.LookUpName.Trim()).Select(x => x.Key).ToList());

            foreach (string key in lookupnames.GroupBy(x => x).Select(x => x.Key))
            {
                // Names without a matching string value are ignored. Matching is case-sensitive
                // because the dictionary uses the default string comparer.
                if (dictionary.ContainsKey(key))
                {
                    affected.Add(dictionary[key]);
                }
            }

            // When nothing matched, no event is fired.
            if (affected.Any())
            {
                LookUpChangedEventArgs ea = new LookUpChangedEventArgs() { ChangedLookUps = affected };
                EventBroadcaster.Current.FireEventAsync(ea, BelmerelApplicationBase.Current.UITaskScheduler);
            }
        }

        protected override Type TableDefType
        {
            get { return typeof(LookUpItemDefBO); }
        }
        protected override Type BOType
        {
            get { return typeof(LookUpItemBO); }
        }
    }
}
