/*
 * Category-wide controls: each method passes the engine's native handle and the UInt16 category
 * index that AudioEngine.GetCategory looked up, so one call acts on every sound in that category.
 */
using System;

namespace XactDotNetPure
{
    public enum AudioStopOptions : uint
    {
        AsAuthored = 0,
        Immediate = 1,
    };

    public struct AudioCategory
    {
        internal AudioEngine Engine { get; set; }
        public String Name { get; set; }
        internal UInt16 XactCategory { get; set; }

        public void Pause()
        {
           // Pause and Resume share one native call and differ only in the flag, true to pause and
           // false to resume.
           Imports.XI_ENGINE_Pause(this.Engine.instance, this.XactCategory, true);
        }

        public void Resume()
        {
           Imports.XI_ENGINE_Pause(this.Engine.instance, this.XactCategory, false);
        }

        public void SetVolume(float volume)
        {
            Imports.XI_ENGINE_SetVolume(this.Engine.instance, this.XactCategory, volume);
        }

        public void Stop(AudioStopOptions options)
        {
           Imports.XI_ENGINE_Stop(this.Engine.instance, this.XactCategory, (uint)options);
        }
    }

    public struct RendererDetail
    {
        public String FriendlyName;
        public String RendererId;

        public RendererDetail(String friendlyName, String rendererId)
        {
            this.FriendlyName = friendlyName;
            this.RendererId = rendererId;
        }
    }
}
