/*
 * Carries one block and one outline stitch parameter set in an event. Each constructor stores the
 * caller's object itself, not a copy, so changes a handler makes reach the caller.
 */
using System;

namespace CommonLib
{
    public class ParaInfoEventArgs : System.EventArgs
    {
        public ZH_StitchGlobal.BlockStitchPara BlockParaInfo = new ZH_StitchGlobal.BlockStitchPara(true);
        public ZH_StitchGlobal.LineStitchPara OutlineParaInfo = new ZH_StitchGlobal.LineStitchPara(true);

        public ParaInfoEventArgs()
        {
        }

        /// <summary>
        /// The outline set keeps the fresh default from its field initializer, which runs before
        /// this body.
        /// </summary>
        public ParaInfoEventArgs(ZH_StitchGlobal.BlockStitchPara BP)
        {
            BlockParaInfo = BP;
        }

        public ParaInfoEventArgs(ZH_StitchGlobal.LineStitchPara LP)
        {
            OutlineParaInfo = LP;
        }

        public ParaInfoEventArgs(ZH_StitchGlobal.BlockStitchPara BP, ZH_StitchGlobal.LineStitchPara LP)
        {
            BlockParaInfo = BP;
            OutlineParaInfo = LP;
        }
    }
}
