using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Android.Locations;

namespace amaster.dataLayer
{
    /// <summary>
    /// This attribute puts the class into the manifest as the app's Application class, with
    /// debugging turned off.
    /// </summary>
    [Application(Debuggable = false)]

    public class globalVars : Application
    {
        
        // Az alábbi két lista tartalmazza az adatbázisból betöltött ismétlődő illetve
        // Fix értesítések adatait.
        // Ennak ellenére, hogy van DataBaseManagerRouter class és a lentebbi class-ok tartalmazzák 
        // az adatbázis sorokat a memóriában, mégis menet közben is létre kell hozni ezt a két listát
        // és karbantartani kell, hogy az indításolási rutinok gyorsan tudják kezelni a szükséges mennyiségű adatot.
        public static bool ertValt;
        /// <summary>
        /// These statics live as long as the process does. They are empty again after the system
        /// restarts the process.
        /// </summary>
        public static List<ismetlodoErtesites> ismetlodoErtesitesek;
        public static List<fixErtesites> fixErtesitesek;

        // Bizonyíttás is config táblából történő adatbetöltésben
        // mert ez is gyors
        public static List<configSor> configSorok;

        // Kiolvadás az intent paraméterből ValaszoloService-en belül
        public static int iWakeup = 0;

        public static bool PinFeloldva = false;
        public static bool AlertsFress = false;

        public static int MaxErtesitesIsmetles = 10;

        public static string pin = "4321";

        public static int wearStatus = 0;
        public static bool reakcioFelvetelMegy = false;
        public static bool wearAdatokJonnek = false;

        public static float valtozasOld = 0;
        public static float valtozasAkt = 0;

        public static bool megvasarolva = false;






        /// <summary>
        /// The two request codes must differ so the permission result callback can tell which
        /// request it is answering.
        /// </summary>
        public static int MY_PERMISSIONS_REQUEST_RecordAudio = 1;
        public static int MY_PERMISSIONS_REQUEST_ManageDocuments = 2;
        public static string permission = "android.permission.RECORD_AUDIO";
        public static string permission_doc = "android.permission.READ_EXTERNAL_STORAGE";


        /// <summary>
        /// Xamarin.Android needs this constructor so the runtime can wrap the Java-side application
        /// object in this managed class.
        /// </summary>
        public globalVars(IntPtr handle, JniHandleOwnership transfer)
        : base(handle, transfer)
        {


        }



        public override void OnCreate()
        {

            // Android runs Application.OnCreate before any activity, service or receiver starts,
            // so these lists exist before any of them read them. Reassigning them here replaces
            // whatever they held.
            ismetlodoErtesitesek = new List<ismetlodoErtesites>();
            fixErtesitesek = new List<fixErtesites>();
            base.OnCreate();
        }




        // Az ismtlődő értesítéseket fogja tárolni a memóriában
        // az adatbázisból bvetöltve.
        public class ismetlodoErtesites
        {
            public int id;
            public string megnevezes;
            public DateTime datum;
            public int tipus;
            public string url;
            public bool hetfo;
            public bool kedd;
            public bool szerda;
            public bool csutortok;
            public bool pentek;
            public bool szombat;
            public bool vasarnap;

            public bool vanfelvetel;
        }

        public class log
        {
            public int id;
            public string megnevezes;
            public DateTime datum;
            public int tipus;
            public string leiras;


        }




        public class configSor
        {
            public int id;
            public string megnevezes;
            public string ertek;

        }



        public class sensorAdatok
        {
            public int id;
            public float accX;
            public float accY;
            public float accZ;
            public int hr;
            public DateTime datum;

        }


        // Az fix értesítéseket fogja tárolni a memóriában
        // az adatbázisból bvetöltve.
        public class fixErtesites
        {
            public int id_filenev;
            public string megnevezes;
            public string leiras;
            public bool vanfelvetel;
        }




        /// <summary>
        /// Keys are MIME types and values are extensions without the leading dot. Lookups use the
        /// default comparer, so "IMAGE/PNG" does not match. Finding a MIME type from an extension
        /// means scanning the values. readonly only stops the field from being reassigned, not
        /// entries from being added.
        /// </summary>
        public static readonly Dictionary<string, string> spDicMIMETypes = new Dictionary<string, string>
        {
            // mime <--> extension
            { "video/x-msvideo"        , "avi" },
            { "image/bmp"              , "bmp" },
            { "image/gif"              , "gif" },
            { "image/jpeg"             , "jpg" },
            { "audio/mpeg"             , "mp3" },
            { "video/mp4"              , "mp4" },
            { "video/mpeg"             , "mpg" },
            { "application/ogg"        , "ogg" },
            { "image/pict"             , "pic" },
            { "image/png"              , "png" },
            { "image/tiff"             , "tiff" },
            { "audio/x-wav"            , "wav" }
        };



    }



}
