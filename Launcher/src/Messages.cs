namespace Launcher
{
    /// <summary>
    /// The downloader's fixed strings: temporary file suffixes, error prefixes, the status key of a
    /// file's progress and the parts of the speed and time texts.
    /// </summary>
    internal static class Messages
    {
        public static string yp() => ".part";
        public static string yr() => ".delta.tmp";
        public static string yq() => "Hash incorrecto tras la descarga: ";
        public static string ys() => "Tamaño de parche incorrecto: ";
        public static string yt() => "Hash de parche incorrecto: ";
        public static string yu() => "El parche no produjo el archivo esperado: ";
        public static string qg() => "Ruta no válida: ";
        public static string qh() => "Ruta fuera del servidor de actualizaciones: ";
        public static string qi() => "Ruta fuera de la carpeta de actualizaciones: ";
        public static string qj() => "--";
        public static string qk() => "0.0";
        public static string ql() => " MB/s";
        public static string qm() => "0.0";
        public static string qn() => " KB/s";
        public static string qo() => " B/s";
        public static string qp() => "h ";
        public static string qq() => "m";
        public static string qr() => "m ";
        public static string qs() => "s";
        public static string uq() => "status.file";
    }
}
