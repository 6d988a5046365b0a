# Turns aapt's R.txt ("int <type> <name> <value>" lines) into the app's Resource class:
# namespace WorkOrder.Droid, one nested class a resource type (Layout, Id, String, ...), const ints.
BEGIN {
    print "// Made at build time from aapt's R.txt by make-resource.awk; not committed."
    print "namespace WorkOrder.Droid"
    print "{"
    print "    public partial class Resource"
    print "    {"
}
$1 == "int" && $2 != "styleable" {
    type = toupper(substr($2, 1, 1)) substr($2, 2)
    if (!(type in seen)) {
        order[++count] = type
        seen[type] = ""
    }
    seen[type] = seen[type] "            public const int " $3 " = " $4 ";\n"
}
END {
    for (i = 1; i <= count; i++) {
        print "        public partial class " order[i]
        print "        {"
        printf "%s", seen[order[i]]
        print "        }"
    }
    print "    }"
    print "}"
}
