/*
 * Defines global app constants and a set of analytics event payloads. Each payload class is a
 * plain container of public fields marked [Serializable]. Each is paired with a GetEventName
 * method that returns a fixed event name string. A caller fills the fields and reads the name to
 * label the event.
 */
using System;
using TS2Application;

namespace Analytics {
    public class Constants {
        /// <summary>
        /// Static and writable rather than const, so any code can change these values at runtime
        /// and every reader sees the change.
        /// </summary>
        public static bool DEVELOPER_MODE = false;
        public static string APP_VERSION = "1.3";
    }
    
}

namespace Analytics.Events {
    /// <summary>
    /// The blank line below does not detach this attribute; it still applies to
    /// AnalyticsEventCapabilities.
    /// </summary>
    [Serializable]

    public class AnalyticsEventCapabilities {
        public string device_model;
        public int dpi;
        public int graphics_memory_size;
        public string language;
        public string os;
        public string os_version;
        public int resolution_x;
        public int resolution_y;
        public int system_memory_size;

        public string GetEventName() {
            return "capabilities";
        }
    }

    [Serializable]
    public class AnalyticsEventLogin  {
        public string app_version_client, app_version_server, device, login_ip, login_type, platform, url;

        public string GetEventName() {
            return "login";
        }
    }

    [Serializable]
    public class AnalyticsEventPayment {
        public float eur_netto, eur_brutto, price;
        public string currency, order_item_id;

        public string GetEventName() {
            return "payment";
        }
    }

    [Serializable]
    public class AnalyticsEventRegistration {
        public string app_version_client, app_version_server, country, device, game_fb_id,
            invited_by, language, login_type, pixel_id, platform, portal_fb_id, register_ip, session_token, url, user_type;
        public int register_time;
        public string GetEventName() {
            return "registration";
        }
    }

    [Serializable]
    public class AnalyticsEventTutorialStep {

        public string tutorial_version;
        public int step;
        public int level;
        public string action;

        public string GetEventName() { 
           return "tutorial_step";
        }

    }
}
