/*
 * Holds one daily plan in the form exchanged as JSON, using the data contract names id, name,
 * defaultTemp, slices and now, and can produce a deep copy of itself.
 */
using UtilsLite;
using UtilsLite.Extensions;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Mobile.Presentation.Heating.JsModels
{
    [DataContract(Name = "DailyPlanJsModel")]
    public class DailyPlanJsModel : ICloneable
    {
        /// <summary>
        /// Slices starts as an empty list, so a new plan can be filled without a null check.
        /// </summary>
        public DailyPlanJsModel()
        {
            this.Slices = new List<DailySliceJsModel>();
        }

        [DataMember(Name = "id")]
        public int Id {
            get;
            set;
        }

        [DataMember(Name = "name")]
        public string Name {
            get;
            set;
        }

        [DataMember(Name = "defaultTemp")]
        public decimal DefaultTemp {
            get;
            set;
        }

        [DataMember(Name = "slices")]
        public List<DailySliceJsModel> Slices {
            get;
            set;
        }

        [DataMember(Name = "now")]
        public string Now {
            get;
            set;
        }

        public object Clone()
        {
            var clone = new DailyPlanJsModel()
            {
                DefaultTemp = DefaultTemp,
                Id = Id,
                Name = Name,
                Now = Now,
            };
            // Slices may have been set to null after construction; the clone then keeps its own
            // empty list, otherwise each slice is copied with CloneMe.
            if (Slices != null)
            {
                clone.Slices = Slices.Select(x => x.CloneMe()).ToList();
            }
            return clone;
        }
    }
}
