/*
 * A marker property attribute with no data of its own, used to tag serialized fields.
 */
using UnityEngine;

namespace Periscope {
	public class CompactAttribute : PropertyAttribute {
	}
}
