using System;

namespace Com.Adobe.Marketing.Mobile {
	// The marshal delegates the generator emits into a binding assembly for the callbacks above
	// (equals and hashCode of TargetPrefetch and TargetRequest).
	internal delegate bool _JniMarshal_PPL_Z (IntPtr jnienv, IntPtr klass, IntPtr p0);
	internal delegate int _JniMarshal_PP_I (IntPtr jnienv, IntPtr klass);
}
