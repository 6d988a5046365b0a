#!/bin/sh
# Makes the app's Resource class (namespace WorkOrder.Droid, const ints) at build time:
# copies Resources/ with lower-case file names (aapt takes no others; the code names the files as
# they are written), runs Debian's aapt to write R.txt, and turns R.txt into Resource.g.cs, each
# file resource under its written name. Usage: make-resource.sh <out dir> <framework-res.apk>
set -e
out=$1
frameworkres=$2
rm -rf "$out/res"
mkdir -p "$out/res"
for file in Resources/*/*; do
    folder=$(basename "$(dirname "$file")")
    mkdir -p "$out/res/$folder"
    cp "$file" "$out/res/$folder/$(basename "$file" | tr 'A-Z' 'a-z')"
done
aapt package -f -m -J "$out" --output-text-symbols "$out" -M AndroidManifest.xml -S "$out/res" -I "$frameworkres"
ls Resources/*/* | sed 's#.*/##; s#\..*##' > "$out/names.txt"
awk '
NR == FNR {
    written[tolower($0)] = $0
    next
}
FNR == 1 {
    print "// Made at build time from aapt'"'"'s R.txt by make-resource.sh; not committed."
    print "namespace WorkOrder.Droid"
    print "{"
    print "    public partial class Resource"
    print "    {"
}
$1 == "int" && $2 != "styleable" {
    type = toupper(substr($2, 1, 1)) substr($2, 2)
    name = $3
    if ($2 != "id" && $2 != "string" && $2 != "color" && $2 != "style" && (name in written)) {
        name = written[name]
    }
    if (!(type in members)) {
        order[++count] = type
        members[type] = ""
    }
    members[type] = members[type] "            public const int " name " = " $4 ";\n"
}
END {
    for (i = 1; i <= count; i++) {
        print "        public partial class " order[i]
        print "        {"
        printf "%s", members[order[i]]
        print "        }"
    }
    print "    }"
    print "}"
}' "$out/names.txt" "$out/R.txt" > "$out/Resource.g.cs"
